/*
 * Contract for a counter display: start it, show an int, test it, stop it.
 */
namespace MIVENIX
{
    public interface CompteurDMIDisplayInterface
    {
        bool displayCount(int value);
        bool start();
        void stop();
		bool test();
    }
}
