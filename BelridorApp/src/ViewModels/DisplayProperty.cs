/*
 * Pairs a display title with a value, and lets subclasses replace the value after construction.
 */
namespace BelriDor.ViewModels
{
    public class DisplayProperty
    {
        public string Title { get; private set; }
        public object Value { get; protected set; }

        public DisplayProperty(string title, object value)
        {
            Title = title;
            Value = value;
        }
    }
}
