using System;

namespace GarreVia
{
    static class UiText
    {
        public static string AppName = "Velririx";
        public static string AddInName = "Velririx Outlook AddIn";

        public static string CloseToInstall;
        public static string CloseToUninstall;

        /// <summary>
        /// Sets both messages from an exact culture name; there is no fallback by language alone,
        /// so "fr-BE" or "de-AT" get the English text.
        /// </summary>
        public static void SetLocalizedString(string languageCode, Action<string> log)
        {
            // Each branch must set both strings, since OnBeforeInstall and OnBeforeUninstall use
            // them with no null check.
            switch (languageCode)
            {
                case "ja-JP":
                    log($"Setting language : {languageCode}");
                    CloseToInstall = $"{AddInName}をインストールするにはOutlookを閉じてください";
                    CloseToUninstall = $"{AddInName}をアンインストールするにはOutlookを閉じる必要があります";
                    break;
                case "es-ES":
                    log($"Setting language : {languageCode}");
                    CloseToInstall = $"Cierra Outlook para instalar {AddInName}";
                    CloseToUninstall = $"Debes cerrar Outlook para desinstalar {AddInName}";
                    break;
                case "pt-BR":
                    log($"Setting language : {languageCode}");
                    CloseToInstall = $"Feche o Outlook para instalar {AddInName}";
                    CloseToUninstall = $"O Outlook deve estar fechado para desinstalar {AddInName}";
                    break;
                case "de-DE":
                    log($"Setting language : {languageCode}");
                    CloseToInstall = $"Bitte schließen Sie Outlook, um {AddInName} zu installieren.";
                    CloseToUninstall = $"Outlook muss geschlossen sein, um {AddInName} zu deinstallieren.";
                    break;
                case "it-IT":
                    log($"Setting language : {languageCode}");
                    CloseToInstall = $"Chiudi Outlook per installare {AddInName}";
                    CloseToUninstall = $"Per disinstallare {AddInName} è necessario chiudere Outlook";
                    break;
                case "fr-FR":
                    log($"Setting language : {languageCode}");
                    CloseToInstall = $"Veuillez fermer Outlook pour installer {AddInName}";
                    CloseToUninstall = $"Outlook doit être fermé pour désinstaller {AddInName}";
                    break;
                // fr-CA repeats the fr-FR text because the match is on the full culture name.
                case "fr-CA":
                    log($"Setting language : {languageCode}");
                    CloseToInstall = $"Veuillez fermer Outlook pour installer {AddInName}";
                    CloseToUninstall = $"Outlook doit être fermé pour désinstaller {AddInName}";
                    break;
                case "zh-CN":
                    log($"Setting language : {languageCode}");
                    CloseToInstall = $"请关闭Outlook才可以安装{AddInName}";
                    CloseToUninstall = $"Outlook必须先关闭才可以卸载{AddInName}";
                    break;
                // Any culture not listed, including an empty name, gets English and is logged with
                // its code.
                default:
                    log($"Language {languageCode} - Setting default(en-US) language");
                    CloseToInstall = $"Please close Outlook to install {AddInName}";
                    CloseToUninstall = $"Outlook must be close to uninstall {AddInName}";
                    break;
            }
        }
    }
}
