/*
 * Lazily created singleton that lets listeners subscribe to a tick raised each time
 * NetSpeedCalculate closes a one-second window.
 */
namespace GarreLor
{
    internal class NetSpeedTask
    {
        private static NetSpeedTask instance;

        public event UpdateSingleNetSpeed UpdateNetSpeedEvent;

        public static NetSpeedTask Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new NetSpeedTask();
                }
                return instance;
            }
        }

        public void UpdateNetSpeed()
        {
            // Does nothing when no one is subscribed.
            if (this.UpdateNetSpeedEvent != null)
            {
                this.UpdateNetSpeedEvent();
            }
        }
    }
}
