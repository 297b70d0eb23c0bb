[assembly: System.Reflection.AssemblyCompanyAttribute("Synetro Inc.")]
[assembly: System.Reflection.AssemblyCopyrightAttribute("Copyright © 2022-2023 by Synetro Inc. All rights reserved.")]
[assembly: System.Reflection.AssemblyDefaultAliasAttribute("Velririx.OutlookAddIn")]
[assembly: System.Reflection.AssemblyDescriptionAttribute("")]
[assembly: System.Reflection.AssemblyFileVersionAttribute("2.1.1149")]
[assembly: System.Reflection.AssemblyProductAttribute("Velririx.OutlookAddIn")]
[assembly: System.Reflection.AssemblyTrademarkAttribute("Velririx.ai is a registered trademark of Synetro, Inc.")]
[assembly: System.Reflection.AssemblyVersionAttribute("2.1.1149")]
internal static class MasterAssemblyInfo {
    public const string BuildNumber = "1149";

    private const string MajorVersion = "2";

    private const string MinorVersion = "1";

    private const string DbVersionNumber = "22";

    public const string AssemblyVersion = MajorVersion + "." + MinorVersion + "." + BuildNumber;

    public const string AssemblyFileVersion = MajorVersion + "." + MinorVersion + "." + BuildNumber;

    public const string Copyright = "Copyright © 2022-2023 by Synetro Inc. All rights reserved.";
    public const string Company = "Synetro Inc.";
    public const string Product = "Velririx.OutlookAddIn";
    public const string Trademark = "Velririx.ai is a registered trademark of Synetro, Inc.";
}
