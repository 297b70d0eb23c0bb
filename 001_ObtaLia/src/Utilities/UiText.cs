/*
 * Holds the add-in's user-facing strings as static fields. AppName and AddInName are set when the
 * type loads. The six message and label fields stay null until SetLocalizedString fills them for a
 * language code. ContextMenu reads them directly for its message boxes and ribbon labels.
 */
using log4net;
using System;

namespace ObtaLia.Utilities
{
    /// <summary>
    /// Static and never instantiated, so its fields are shared by every caller in the process.
    /// </summary>
    static class UiText
    {
        /// <summary>
        /// Public and writable, but SetLocalizedString copies its value into the messages when it
        /// runs, so a later change does not reach strings already built.
        /// </summary>
        public static String AppName = "Velririx";
        public static String AddInName = "Velririx Outlook AddIn";
        /// <summary>
        /// These six fields are null until SetLocalizedString assigns them, and each call replaces
        /// all six together.
        /// </summary>
        public static String LaunchVelririx;
        public static String PlsStartVelririxApp;
        public static String PlsAddTitleToEvent;
        public static String CantConnectToVelririx;
        public static String IncompatibleVersion;
        public static String DefaultVelririxOptionsLabelText;

        /// <summary>
        /// Codes are compared exactly and with case against eight culture names. Anything else,
        /// such as de-AT, de or de-de, falls to the English default. Each branch logs the code it
        /// took and sets all six strings.
        /// </summary>
        public static void SetLocalizedString(String languageCode, log4net.ILog log)
        {
            switch (languageCode)
            {
                // Interpolation reads AppName now; with the default AppName, PlsStartVelririxApp
                // becomes "Bitte starten Sie Velririx!"
                case "de-DE":
                    log.Info("Setting language : " + languageCode);
                    LaunchVelririx = $"Starten Sie {AppName}, um fortzufahren.";
                    PlsStartVelririxApp = $"Bitte starten Sie {AppName}!";
                    PlsAddTitleToEvent = $"Bitte fügen Sie einen Titel zum Event hinzu, bevor Sie es an {AppName} senden.";
                    CantConnectToVelririx = $"Beim Verbindungsaufbau zu {AppName} ist ein Fehler aufgetreten.";
                    IncompatibleVersion = $"Die Versionen von {AppName} und {AddInName} sind nicht miteinander kompatibel. Bitte wenden Sie sich an den Velririx-Support.";
                    // The label text is a fixed literal, not built from AppName, so it keeps its
                    // wording even if AppName changes.
                    DefaultVelririxOptionsLabelText = "Velririx-Optionen";
                    break;

                case "es-ES":
                    log.Info("Setting language : " + languageCode);
                    LaunchVelririx = $"Inicia {AppName} para continuar.";
                    PlsStartVelririxApp = $"Inicia {AppName}";
                    PlsAddTitleToEvent = $"Añade un título al evento antes de enviarlo a {AppName}.";
                    CantConnectToVelririx = $"Se ha producido un error al conectar con {AppName}";
                    IncompatibleVersion = $"Las versiones de {AppName} y {AddInName} son incompatibles. Ponte en contacto con el servicio de asistencia de Velririx.";
                    DefaultVelririxOptionsLabelText = "Opciones de Velririx";
                    break;

                // fr-CA and fr-FR share most wording. They differ in the apostrophe used in
                // PlsAddTitleToEvent and in the phrasing of CantConnectToVelririx.
                case "fr-CA":
                    log.Info("Setting language : " + languageCode);
                    LaunchVelririx = $"Lancez {AppName} pour continuer.";
                    PlsStartVelririxApp = $"Veuillez lancer {AppName}";
                    PlsAddTitleToEvent = $"Veuillez ajouter un titre à l’événement avant d’envoyer à {AppName}.";
                    CantConnectToVelririx = $"Une erreur est survenue lors de la connexion à {AppName}";
                    IncompatibleVersion = $"Les versions de {AppName} et {AddInName} sont incompatibles. Veuillez contacter l'assistance Velririx";
                    DefaultVelririxOptionsLabelText = "Options de Velririx";
                    break;

                case "fr-FR":
                    log.Info("Setting language : " + languageCode);
                    LaunchVelririx = $"Lancez {AppName} pour continuer.";
                    PlsStartVelririxApp = $"Veuillez lancer {AppName}";
                    PlsAddTitleToEvent = $"Veuillez ajouter un titre à l'événement avant d'envoyer à {AppName}.";
                    CantConnectToVelririx = $"Une erreur s'est produite lors de la connexion à {AppName}";
                    IncompatibleVersion = $"Les versions de {AppName} et {AddInName} sont incompatibles. Veuillez contacter l'assistance Velririx";
                    DefaultVelririxOptionsLabelText = "Options de Velririx";
                    break;

                case "it-IT":
                    log.Info("Setting language : " + languageCode);
                    LaunchVelririx = $"Avvia {AppName} per continuare.";
                    PlsStartVelririxApp = $"Avvia {AppName}";
                    PlsAddTitleToEvent = $"Inserisci un titolo per l'evento prima di procedere all'invio a {AppName}.";
                    CantConnectToVelririx = $"Si è verificato un errore durante il collegamento a {AppName}";
                    IncompatibleVersion = $"Le versioni di {AppName} e {AddInName} non sono compatibili. Contatta il servizio assistenza di Velririx";
                    DefaultVelririxOptionsLabelText = "Opzioni Velririx";
                    break;

                case "ja-JP":
                    log.Info("Setting language : " + languageCode);
                    LaunchVelririx = $"{AppName}を起動して続けます。";
                    PlsStartVelririxApp = $"{AppName}を開始してください";
                    PlsAddTitleToEvent = $"{AppName}に送信する前に、イベントにタイトルを追加してください。";
                    CantConnectToVelririx = $"{AppName}への接続中にエラーが発生しました";
                    IncompatibleVersion = $"{AppName}と{AddInName}のバージョンに互換性がありません。Tactサポートまでご連絡ください";
                    DefaultVelririxOptionsLabelText = "Velririx オプション";
                    break;

                case "pt-BR":
                    log.Info("Setting language : " + languageCode);
                    LaunchVelririx = $"Inicie {AppName} para continuar.";
                    PlsStartVelririxApp = $"Inicie {AppName}";
                    PlsAddTitleToEvent = $"Adicione um título ao evento antes de enviar para {AppName}.";
                    CantConnectToVelririx = $"Ocorreu um erro ao conectar a {AppName}";
                    IncompatibleVersion = $"As versões de {AppName} e {AddInName} são incompatíveis. Entre em contato com o suporte do Velririx";
                    DefaultVelririxOptionsLabelText = "Opções do Velririx";
                    break;

                // Here IncompatibleVersion names AddInName before AppName, as the English default
                // does, while the other languages name AppName first.
                case "zh-CN":
                    log.Info("Setting language : " + languageCode);
                    LaunchVelririx = $"启动{AppName}以继续。";
                    PlsStartVelririxApp = $"请开启{AppName}";
                    PlsAddTitleToEvent = $"请在发送给{AppName}之前给活动添加标题。";
                    CantConnectToVelririx = $"连接到{AppName}时出错";
                    IncompatibleVersion = $"{AddInName}和{AppName}的版本不兼容。请联系Tact支持";
                    DefaultVelririxOptionsLabelText = "Tact选项";
                    break;

                // Also catches a null code, since the switch has no null case; the concatenation
                // then logs it as an empty string.
                default:
                    log.Info("Language " + languageCode + " - Setting default(en-US) language");
                    // With the default AppName this gives "Launch Velririx to continue." and, on
                    // the next line, "Please start Velririx".
                    LaunchVelririx = $"Launch " + AppName + " to continue.";
                    PlsStartVelririxApp = $"Please start " + AppName;
                    PlsAddTitleToEvent = $"Please add a title to the event before sending to " + AppName + ".";
                    CantConnectToVelririx = $"There is an error while connecting to " + AppName;
                    // With the default names this reads "The versions of Velririx Outlook AddIn
                    // and Velririx are incompatible", followed by the support sentence.
                    IncompatibleVersion = "The versions of " + AddInName + " and " + AppName + " are incompatible. Please reach out to Velririx support";
                    DefaultVelririxOptionsLabelText = "Velririx Options";
                    break;
            }
        }
    }
}
