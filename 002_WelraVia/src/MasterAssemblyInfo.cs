using System.Reflection;

internal static class MasterAssemblyInfo
{    
    public const string BuildNumber = "1147";
    const string MajorVersion = "2";
    const string MinorVersion = "1";
    const string DbVersionNumber = "22";

    public const string AssemblyVersion = MajorVersion + "." + MinorVersion + "." + BuildNumber;
    public const string AssemblyFileVersion = MajorVersion + "." + MinorVersion + "." + BuildNumber;

    public const string Copyright = "Copyright © 2022-2023 by Example Corp. All rights reserved.";
    public const string Company = "Example Corp.";
    public const string Product = "Velririx";

    public const string Trademark = "ExampleApp is a registered trademark of Example Corp.";
    public const string PlatformAgentName = "windows";
}
