namespace Location
{
    public class PortraitInfo
    {
        /// <summary>
        /// Dialogue text comes in a male and a female form, picked by this.
        /// </summary>
        public enum Gender
        {
            Male,
            Female
        }
    }
}
