// The game selection namespace that Synapse's controllerScript imports; it uses none of its
// types, and none are left, so the namespace stands empty.
namespace Games.GameSelectionGUI
{
}
