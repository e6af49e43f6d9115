// Stand-in for the Kochava tracker: events sent are logged with Debug.Log, nothing is sent anywhere.
using UnityEngine;

namespace Kochava
{
    public enum EventType
    {
        Purchase
    }

    /// <summary>An analytics event and its details.</summary>
    public class Event
    {
        public string name;
        public double price;
        public string contentId;
        public string userName;

        private readonly EventType m_type;
        private string m_receipt;

        public Event(EventType type)
        {
            m_type = type;
        }

        internal EventType type { get { return m_type; } }
        internal string receipt { get { return m_receipt; } }

        /// <summary>Attaches a Google Play purchase receipt (its JSON and signature) to the event.</summary>
        public void setReceiptFromGooglePlayStore(string receiptJson, string signature)
        {
            m_receipt = receiptJson;
        }
    }

    public static class Tracker
    {
        public static void SendEvent(Event kochavaEvent)
        {
            Debug.Log(string.Format("Kochava event {0}: name={1} price={2} contentId={3} userName={4} receipt={5}",
                kochavaEvent.type, kochavaEvent.name, kochavaEvent.price, kochavaEvent.contentId, kochavaEvent.userName, kochavaEvent.receipt != null));
        }
    }
}
