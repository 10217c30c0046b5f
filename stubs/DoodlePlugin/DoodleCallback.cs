// Stand-in for the doodle board plugin's callback interface: the board reports strokes and its
// tool bar buttons through it.
namespace DoodlePlugin.Service
{
    public interface DoodleCallback
    {
        void onCloseDoodle();

        void onDoodleActionGenerated(DoodleAction doodleAction);

        void onPauseDoodle();

        void onRestartDoodle();

        void onWillCleanDoodle();
    }
}
