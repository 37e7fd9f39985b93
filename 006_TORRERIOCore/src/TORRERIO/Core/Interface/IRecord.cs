/*
 * Recording control contract: start, pause, reset, and stop, which returns a string.
 */
namespace TORRERIO.Core.Interface
{
    public interface IRecord
    {
        void StartRecord();
        string StopRecord();
        void PauseRecord();
        void ResetRecord();

    }
}
