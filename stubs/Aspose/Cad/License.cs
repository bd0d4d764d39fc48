// Stand-in for Aspose.CAD (a paid library, not to be used): 001_App only makes its licence object;
// this replacement needs no licence and reads nothing from the stream.
namespace Aspose.CAD
{
    public sealed class License
    {
        public void SetLicense(System.IO.Stream stream)
        {
        }
    }
}
