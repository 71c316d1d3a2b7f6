/*
 * Declares a marker attribute for fields, properties and parameters, usable once per target, with
 * settable AllowEmptyStrings and ErrorMessage.
 */
using System.ComponentModel.DataAnnotations;

namespace System.ComponentModel.DataAnnotations 
{
    [AttributeUsage((AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter), AllowMultiple = false)]
    public class Required : Attribute
    {
        public Required()
        {
        }

        public bool AllowEmptyStrings { get; set; }

        public string ErrorMessage { get; set; }
    }
}
