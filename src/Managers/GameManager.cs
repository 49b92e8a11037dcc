/*
 * Holds the RaceController that a race registers, for other code to reach through Manager.Game;
 * registering again replaces it, and ReleaseController sets it back to null.
 */
using UnityEngine;
using Ralleria.Race;

namespace Managers
{
    public class GameManager : MonoBehaviour
    {

        private RaceController raceController;

        public RaceController RaceController
        {
            get { return raceController; }
        }

        public void RegisterController(RaceController rc)
        {
            raceController = rc;
        }

        public void ReleaseController()
        {
            raceController = null;
        }

    }
}
