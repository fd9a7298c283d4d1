using UnityEngine;

namespace Games.HoneycombHex
{
    //If you want your class to be draggable in the game you need to add this interface
    public interface IDraggable
    {

        /// <summary>
        /// PickUp, Drag and Release are the stages of one drag on the implementing object.
        /// </summary>
        void PickUp();
        void Release();
        void Drag(Crystal c);
    }
}
