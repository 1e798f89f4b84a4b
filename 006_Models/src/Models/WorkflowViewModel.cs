/*
 * Declares the WorkflowViewModel type within the Models namespace.
 */
using MesaUtilities;
using Newtonsoft.Json;

namespace Models
{
    public class WorkflowViewModel
    {
       
    }
}
