/*
 * The musician's state contract, adding idle and play to the bot lifecycle.
 */
namespace Tavern.Core.Bots.Peoples.Musician.MusicianStates
{
    interface IMusActions : IActions
    {
        void Idle();

        void Play();
    }
}
