/*
 * Wraps a shopkeeper message with a priority for the message system. The one-argument constructor
 * gives priority zero, so an existing head with priority zero or above is never displaced by it.
 */
namespace ElvaRen.Messages.Tentacles2Touch
{
    public struct InPitstopInfo
    {
        public struct InPitstopMessage : ElvaRen.Framework.Message
        {
            public ShopkeeperMessage Message;
            public int Priority;

            public InPitstopMessage(ShopkeeperMessage message)
            {
                Message = message;
                Priority = 0;
            }

            public InPitstopMessage(ShopkeeperMessage message, int priority)
            {
                Message = message;
                Priority = priority;
            }
        }
    }
}
