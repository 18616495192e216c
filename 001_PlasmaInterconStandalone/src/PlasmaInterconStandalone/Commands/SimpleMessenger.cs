using System;

namespace PlasmaInterconStandalone.Commands
{
    /// <summary>
    /// The program's one message bus: views and view models raise and listen for named messages
    /// ("LineFocus", "Plasma_ScrollTo_Bottom", ...)
    /// </summary>
    public class SimpleMessenger
    {
        public static SimpleMessenger Instance { get; } = new SimpleMessenger();

        public event EventHandler<MessageValueChangedEventArgs> MessageValueChanged;

        private SimpleMessenger()
        {
        }

        public void RaiseMessageValueChanged(string propertyName)
        {
            MessageValueChanged?.Invoke(this, new MessageValueChangedEventArgs(propertyName));
        }
    }
}
