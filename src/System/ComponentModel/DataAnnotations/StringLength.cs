/*
 * Declares a string length attribute, usable once per target; the constructor does not store its
 * maximum, so MaximumLength stays zero unless set by a named argument.
 */
using System.ComponentModel.DataAnnotations;

namespace System.ComponentModel.DataAnnotations
{
    [AttributeUsage((AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter), AllowMultiple = false)]
    public class StringLength : Attribute
    {
        public StringLength(int maximumStringLength)
        {
        }

        public string ErrorMessage { get; set; }

        public int MinimumLength { get; set; }

        public int MaximumLength { get; set; }
    }
}
