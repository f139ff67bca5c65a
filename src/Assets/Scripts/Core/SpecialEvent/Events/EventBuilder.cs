/*
 * Builds an EventBase for a special event type and fills in its pack discount values, shop
 * background and event type.
 */
using Assets.Scripts.System.Application;

namespace Assets.Scripts.Core.SpecialEvent.Events
{
    public class EventBuilder
    {
        public EventBase CreateEvent(SpecialEventType m_type)
        {
            var _baseEvent = new EventBase();

            // Halloween and NewYear both get 75 for the apprentice pack, 65 for the adept pack and
            // 75 for the archmage pack. Any other type matches no case, so it returns an event
            // with no discounts and eventType left at its default value.
            switch (m_type)
            {
                case SpecialEventType.Halloween:
                    _baseEvent.AddDictionary(ShopWindowElementType.ApprenticePack, 75);
                    _baseEvent.AddDictionary(ShopWindowElementType.AdeptPack, 65);
                    _baseEvent.AddDictionary(ShopWindowElementType.ArchmagePack, 75);
                    _baseEvent.shopBackground = null;
                    _baseEvent.eventType = m_type;
                    break;
                case SpecialEventType.NewYear:
                    _baseEvent.AddDictionary(ShopWindowElementType.ApprenticePack, 75);
                    _baseEvent.AddDictionary(ShopWindowElementType.AdeptPack, 65);
                    _baseEvent.AddDictionary(ShopWindowElementType.ArchmagePack, 75);
                    _baseEvent.shopBackground = null;
                    _baseEvent.eventType = m_type;
                    break;
            }
            return _baseEvent;
        }
    }
}
