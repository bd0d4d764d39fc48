using System.Reflection; 
using System.Runtime.CompilerServices; 
using System.Runtime.InteropServices; 
 
// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information 
// associated with an assembly. 
[assembly: AssemblyTitle("Dynamo_DesignToCode")]
[assembly: AssemblyDescription("")] 
[assembly: AssemblyConfiguration("")] 
[assembly: AssemblyCompany("")] 
[assembly: AssemblyProduct("Dynamo_DesignToCode")]
[assembly: AssemblyCopyright("Copyright ©  2024")] 
[assembly: AssemblyTrademark("")] 
[assembly: AssemblyCulture("")] 
 
// Setting ComVisible to false makes the types in this assembly not visible 
// to COM components.  If you need to access a type in this assembly from 
// COM, set the ComVisible attribute to true on that type. 
[assembly: ComVisible(false)]
[assembly: InternalsVisibleTo("PrilaFens.Tests")]
[assembly: Guid("1d07bbce-bb30-4645-8094-602e7a4221f8")]

// Version information for an assembly consists of the following four values: 
// 
//      Major Version 
//      Minor Version 
//      Build Number 
//      Revision 
// 
[assembly: AssemblyVersion("7.7.1.0")]
[assembly: AssemblyFileVersion("7.7.1.0")]
