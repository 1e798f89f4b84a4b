using System.Web.Services;
using System.Xml.Serialization;

namespace MesaUtilities.ParsingService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2046.0")]
    public delegate void GetAccountInfoCompletedEventHandler(object sender, GetAccountInfoCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2046.0")]
    public delegate void ParseJobOrderCompletedEventHandler(object sender, ParseJobOrderCompletedEventArgs e);

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Web.Services", "4.7.2046.0")]
    public delegate void ParseResumeCompletedEventHandler(object sender, ParseResumeCompletedEventArgs e);
}
