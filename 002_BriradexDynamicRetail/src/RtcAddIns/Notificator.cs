using System;
using System.Collections.Generic;
using Briradex.DynamicRetail.PosDevices;

namespace Briradex.DynamicRetail.RtcAddIns
{
    /// <summary>
    /// Relays a message notified to a registered session to every subscriber of MessageEvent;
    /// subscribers tell the sessions apart by the session id in the event arguments.
    /// </summary>
    public class Notificator
    {
        private readonly object _lock = new object();
        /// <summary>
        /// Registered sessions with the id each is registered under; ids count up from 1.
        /// </summary>
        private readonly Dictionary<int, int> _sessions = new Dictionary<int, int>();
        private int _lastId;

        /// <summary>Raised by Notify for a registered session.</summary>
        public event EventHandler<MessageEventArgs> MessageEvent;

        /// <summary>
        /// Registers the session and returns the id it is registered under, which is never 0; a
        /// session registered again keeps its id.
        /// </summary>
        public int RegisterEvent(int sessionId)
        {
            lock (_lock)
            {
                int id;
                if (!_sessions.TryGetValue(sessionId, out id))
                {
                    id = ++_lastId;
                    _sessions.Add(sessionId, id);
                }
                return id;
            }
        }

        /// <summary>Removes the session; an unknown session is ignored.</summary>
        public void UnregisterEvent(int sessionId)
        {
            lock (_lock)
            {
                _sessions.Remove(sessionId);
            }
        }

        /// <summary>
        /// Raises MessageEvent on the calling thread when the session is registered, and does
        /// nothing otherwise.
        /// </summary>
        public void Notify(int sessionId, string messageText)
        {
            lock (_lock)
            {
                if (!_sessions.ContainsKey(sessionId))
                    return;
            }
            EventHandler<MessageEventArgs> handler = MessageEvent;
            if (handler != null)
                handler(this, new MessageEventArgs(sessionId, messageText));
        }
    }

    /// <summary>
    /// Provides the session id and the text of a message relayed by the Notificator.
    /// </summary>
    [Serializable]
    public class MessageEventArgs : SessionEventArgs
    {
        /// <summary>Gets the message text.</summary>
        public string MessageText { get; private set; }

        public MessageEventArgs(int sessionId, string messageText)
            : base(sessionId)
        {
            this.MessageText = messageText;
        }
    }
}
