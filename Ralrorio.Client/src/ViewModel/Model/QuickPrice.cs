/*
 * Holds a short key, a name and a double Value that defaults to 0.0, with no change notification.
 */
namespace Ralrorio.Client.ViewModel.Model
{
    public class QuickPrice
    {
        private string shortKey;
        private string name;
        private double value;

        public string ShortKey
        {
            get { return shortKey; }
            set { shortKey = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public double Value
        {
            get { return value; }
            // this.value is the field, because plain value is the setter's implicit parameter.
            set { this.value = value; }
        }
    }
}
