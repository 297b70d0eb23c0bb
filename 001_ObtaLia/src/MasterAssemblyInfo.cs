internal static class MasterAssemblyInfo
{
    public const string BuildNumber = "1149";
    private const string MajorVersion = "2";
    private const string MinorVersion = "1";
    /// <summary>
    /// Not used in the shown version strings.
    /// </summary>
    private const string DbVersionNumber = "22";

    /// <summary>
    /// Both versions are built from the same parts; with these constants each reads 2.1.1149.
    /// </summary>
    public const string AssemblyVersion = MajorVersion + "." + MinorVersion + "." + BuildNumber;
    public const string AssemblyFileVersion = MajorVersion + "." + MinorVersion + "." + BuildNumber;

    public const string Copyright = "Copyright © 2022-2023 by Example Corp. All rights reserved.";
    public const string Company = "Example Corp.";
    public const string Product = "Velririx.OutlookAddIn";
    public const string Trademark = "ExampleBrand is a registered trademark of Example Corp.";
}
