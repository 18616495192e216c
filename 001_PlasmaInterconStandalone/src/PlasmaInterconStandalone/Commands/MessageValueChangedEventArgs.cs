/*
 * Carries the name of the message that SimpleMessenger raises, so each listener can tell which
 * message arrived.
 */
using System;

namespace PlasmaInterconStandalone.Commands
{
    public class MessageValueChangedEventArgs : EventArgs
    {
        public string PropertyName { get; }

        public MessageValueChangedEventArgs(string propertyName)
        {
            PropertyName = propertyName;
        }
    }
}
