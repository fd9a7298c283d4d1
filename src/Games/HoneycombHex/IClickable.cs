using UnityEngine;

namespace Games.HoneycombHex
{
    //If you want a class to be clickable in the game it needs to add this interface
    public interface IClickable
    {

        /// <summary>
        /// Called on the implementing object when it is clicked in the game.
        /// </summary>
        void ClickAction();

    }
}
