/*
 * Holds the blocks of one ice column in order from top to bottom, numbered relative to the anchor
 * block, whose position becomes the stack's center. removeBlock renumbers the remaining blocks so
 * the gap closes toward the anchor. UpdateBlocks then sends each block to center.y plus blockId
 * times the spacing. Callers run removeBlock first and then UpdateBlocks.
 */
using CYVATRA.Game;
using CYVATRA.Game.Dolphin;
using UnityEngine;
using System.Collections.Generic;


namespace CYVATRA.Show.Tricks
{
    public sealed class IceBlockStack
    {
        #region public fields
        public bool enteredTrigger = false;
        public bool blocksBreakable = true;

        #endregion

        #region private fields
        private List<IceBlockObstacle> blocks;
        /// <summary>
        /// This is the vertical distance between neighbouring block slots.
        /// </summary>
        private float space = 2.5f;
        private Vector3 center;

        #endregion
        public IceBlockStack(IceBlockObstacle topBlock)
        {
            blocks = new List<IceBlockObstacle>();
            // If no block is at the anchor height, center stays at zero and the top block gets id
            // 0; if several are, the last one wins.
            center = Vector3.zero;
            int index = 0;
            int centerBlock = 0;
            IceBlockObstacle block = topBlock;
            while (block != null)
            {
                block.stack = this;
                blocks.Add(block);
                if (block.IsAnchor)
                {
                    center = block.transform.position;
                    centerBlock = index;
                }


                index++;
                block = block.lowerBlock;
            }

            for (index = 0; index < blocks.Count; index++)
            {
                // For example, four blocks with the anchor second from the top get ids 1, 0, -1
                // and -2.
                blocks[index].blockId = centerBlock - index;
            }
        }

        public void UpdateBlocks()
        {
            for (int i = 0; i < blocks.Count; i++)
            {
                // For example, with center.y 50 and space 2.5, id -2 is sent to y 45.
                blocks[i].updatePosition(new Vector3(blocks[i].transform.position.x, center.y + (blocks[i].blockId * space), blocks[i].transform.position.z));

            }
        }

        public void removeBlock(int blockId)
        {
            int index = 0;
            // Only the first block with a matching id is removed.
            for (index = 0; index < blocks.Count; index++)
            {
                if (blocks[index].blockId == blockId)
                {
                    blocks.RemoveAt(index);
                    break;
                }
            }

            int count = 0;
            for (int j = 0; j < blocks.Count; j++)
            {
                if (blocks[j].blockId > 0)
                {
                    count++;
                }
            }

            // With ids 1, 0, -1, -2: removing -1 raises -2 to -1, and removing 1 changes nothing.
            // Removing 0 while 1 remains drops 1 into slot 0; removing 0 with nothing above raises
            // -1 and -2 to 0 and -1.
            if (blockId > 0 || (blockId == 0 && count > 0))      //comparison to block 0 depends if there are contained blocks over them (count)
            {
                for (int i = 0; i < blocks.Count; i++)
                {
                    if (blocks[i].blockId > blockId)
                    {
                        blocks[i].blockId -= 1;
                    }
                }
            }
            else
            {
                for (int i = 0; i < blocks.Count; i++)
                {
                    if (blocks[i].blockId < blockId)
                    {
                        blocks[i].blockId += 1;
                    }
                }
            }
        }
    }
}
