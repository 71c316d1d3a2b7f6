/*
 * Declares a range attribute with int or double bounds, usable once per target; the constructors
 * keep no state, so Minimum and Maximum are only set through named arguments.
 */
namespace System.ComponentModel.DataAnnotations
{
    [AttributeUsage((AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter), AllowMultiple = false)]
    public class Range : Attribute
    {
        public Range(int min, int max)
        {
        }

        public Range(double min, double max)
        {
        }

        public string ErrorMessage { get; set; }

        public object Minimum { get; set; }

        public object Maximum { get; set; }
    }
}
