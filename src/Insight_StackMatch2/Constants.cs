/*
 * Internal constants: stack element codes, move and time limits, and a swap-level cap.
 */
namespace Insight_StackMatch2
{
	static class Constants
	{
		// Version
		public const string version = "1.0";

		/// <summary>
		/// Element codes are distinct: -2 for null, -1 for empty, 0 for solid.
		/// </summary>
		public const int STACK_ELEMENT_NULL = -2;
		public const int STACK_ELEMENT_EMPTY = -1;
		public const int STACK_ELEMENT_SOLID = 0;
		public const int MAX_MOVES_ALLOWED = 5;
		public const float MAX_TIME_ALLOWED = 30.0f;
		public const int MAX_SWAP_LEVEL = 8;
	}
}
