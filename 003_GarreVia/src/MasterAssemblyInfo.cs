[assembly: System.Reflection.AssemblyCompanyAttribute(MasterAssemblyInfo.Company)]
[assembly: System.Reflection.AssemblyCopyrightAttribute(MasterAssemblyInfo.Copyright)]
[assembly: System.Reflection.AssemblyDefaultAliasAttribute("Velririx.OutlookAddIn")]
[assembly: System.Reflection.AssemblyDescriptionAttribute("")]
[assembly: System.Reflection.AssemblyFileVersionAttribute(MasterAssemblyInfo.AssemblyFileVersion)]
[assembly: System.Reflection.AssemblyProductAttribute(MasterAssemblyInfo.Product)]
[assembly: System.Reflection.AssemblyTrademarkAttribute(MasterAssemblyInfo.Trademark)]
[assembly: System.Reflection.AssemblyVersionAttribute(MasterAssemblyInfo.AssemblyVersion)]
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
