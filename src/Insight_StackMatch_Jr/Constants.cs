/*
 * Holds the same element codes and limits as Insight_StackMatch2, except 45 time allowed instead
 * of 30.
 */
namespace Insight_StackMatch_Jr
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
		public const float MAX_TIME_ALLOWED = 45.0f;
		public const int MAX_SWAP_LEVEL = 8;
	}
}
