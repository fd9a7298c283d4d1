/*
 * A fixed-capacity column of integer symbols, with slot 0 at the bottom and -1 marking a free
 * slot. Push fills the lowest free slot and Pop clears the highest non-negative slot, so the two
 * agree only while symbols sit contiguously from the bottom. Compress closes gaps left by
 * SetElement or the indexer. Lookups past Depth return -2 or -1 instead of throwing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace Insight_StackMatch2
{
    public class Stack
    {
        /// <summary>
        /// Always sized to maxDepth; only the first Depth slots are used.
        /// </summary>
        private int[] elements;
        private int numSymbols;
        private int maxDepth = 10;
        private int depth = 3;

        /// <summary>
        /// Only the first depth slots are set to -1; the rest keep 0 and lie outside every loop
        /// bound.
        /// </summary>
        public Stack(int depth)
        {
            elements = new int[maxDepth];
            this.depth = depth;
            numSymbols = 0;
            for (int i = 0; i < depth; i++)
                elements[i] = -1;
        }

        /// <summary>
        /// Reads beyond Depth give -2 and writes beyond it are ignored; Equal reads the other stack
        /// through this indexer.
        /// </summary>
        public int this[int i]
        {
            get
            {
                if (i < Depth) return elements[i];
                return -2;
            }
            set
            {
                if (i < Depth) elements[i] = value;
            }
        }

        public int Depth
        {
            get { return depth; }
            set { depth = value; }
        }

        /// <summary>
        /// Returns false when no slot within Depth holds -1, that is, when the stack is full.
        /// </summary>
        public bool Push(int value)
        {
            bool didPush = false;
            for (int i = 0; i < Depth; ++i)
            {
                if (elements[i] == -1)
                {
                    elements[i] = value;
                    didPush = true;
                    numSymbols++;
                    break;
                }
            }

            return didPush;
        }

        /// <summary>
        /// Returns -2 when no slot is non-negative, so -2 also signals an empty stack.
        /// </summary>
        public int Pop()
        {
            int result = -2;
            for (int i = Depth - 1; i >= 0; --i)
            {
                if (elements[i] >= 0)
                {
                    result = elements[i];
                    elements[i] = -1;
                    numSymbols--;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns 0 both when the stack is empty and when only slot 0 is filled.
        /// </summary>
        public int GetTopElementIndex()
        {
            int index = 0;
            for (int i = Depth - 1; i >= 0; --i)
            {
                if (elements[i] >= 0)
                {
                    index = i;
                    break;
                }
            }

            return index;
        }

        /// <summary>
        /// Gives -2 when every slot within Depth is occupied.
        /// </summary>
        public int GetTopFreeElementIndex()
        {
            int index = -2;
            for (int i = 0; i < Depth; ++i)
            {
                if (elements[i] == -1)
                {
                    index = i;
                    break;
                }
            }

            return index;
        }

        public int GetTopSymbol()
        {
            int result = -2;
            for (int i = Depth - 1; i >= 0; --i)
            {
                if (elements[i] > -1)
                {
                    result = elements[i];
                    break;
                }
            }

            return result;
        }


        /// <summary>
        /// Scans from the top, so this is the highest occupied slot, and 0 when empty.
        /// </summary>
        public int GetTopSymbolIndex()
        {
            int index = 0;
            for (int i = Depth - 1; i >= 0; --i)
            {
                if (elements[i] > -1)
                {
                    index = i;
                    break;
                }
            }

            return index;
        }


        /// <summary>
        /// Unlike the indexer, an out-of-range row reads as -1, the free marker.
        /// </summary>
        public int GetElement(int row)
        {
            if (row >= Depth) return -1;

            return elements[row];
        }

        public void SetElement(int row, int value)
        {
            if (row >= Depth) return;

            elements[row] = value;
        }

        /// <summary>
        /// A slot holding 0 counts as empty here, although Pop and GetTopSymbol treat 0 as a
        /// symbol.
        /// </summary>
        public bool Empty()
        {
            bool empty = true;
            for (int i = Depth - 1; i >= 0; --i)
            {
                if (elements[i] != -1 && elements[i] != 0)
                {
                    empty = false;
                    break;
                }
            }
            return empty;
        }

        public bool Full()
        {
            bool full = true;
            for (int i = 0; i < Depth; ++i)
            {
                if (elements[i] == -1)
                {
                    full = false;
                    break;
                }
            }
            return full;
        }

        /// <summary>
        /// Compares slot by slot up to this stack's Depth. If other is shallower, its extra slots
        /// read -2, so the stacks differ.
        /// </summary>
        public bool Equal(Stack other)
        {
            bool equal = true;
            for (int i = 0; i < Depth; ++i)
            {
                if (elements[i] != other[i])
                {
                    equal = false;
                    break;
                }
            }

            return equal;
        }

        /// <summary>
        /// A single upward pass moves each symbol down one slot when the slot below is free:
        /// [-1,5,7] becomes [5,7,-1], but [-1,-1,5] only becomes [-1,5,-1].
        /// </summary>
        public void Compress()
        {
            for(int i = 1; i < Depth; ++i)
            {
                if(elements[i] >= 0 && elements[i-1] == -1)
                {
                    elements[i-1] = elements[i];
                    elements[i] = -1;
                }
            }
        }

        /// <summary>
        /// Counts only values above 0, so 0 and both sentinels are skipped.
        /// </summary>
        public int GetSymbolCount()
        {
            int count = 0;
            for(int i = 0; i < Depth; ++i)
            {
                if (elements[i] > 0)
                    count++;
            }

            return count;
        }
    }


}
