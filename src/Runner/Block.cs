/*
 * A block is one cell of a 3 by 3 lane grid: left, middle or right, by bottom, middle or top. Its
 * helpers pick a random cell, move the block into a free cell among blocking blocks, turn the cell
 * into a position, and add a trigger collider at the matching offset.
 */
using System;
using UnityEngine;
using PRIVIVEX.Runner;

namespace PRIVIVEX.Runner {
    [Serializable]
    public class Block {
        public HLANE horizontal;
        public VLANE vertical;

        public static Block getRandomBlock() {
            Block newBlock = new Block();
            // Range with integer bounds excludes the maximum, so each axis gets 0, 1 or 2 with
            // equal chance and all nine cells are equally likely.
            int random = UnityEngine.Random.Range (0, 3);
            switch (random) {
            case 0:
                newBlock.horizontal = HLANE.LEFT;
                break;
            case 1:
                newBlock.horizontal = HLANE.MIDDLE;
                break;
            case 2:
                newBlock.horizontal = HLANE.RIGHT;
                break;
            }

            random = UnityEngine.Random.Range (0, 3);
            switch (random) {
            case 0:
                newBlock.vertical = VLANE.BOTTOM;
                break;
            case 1:
                newBlock.vertical = VLANE.MIDDLE;
                break;
            case 2:
                newBlock.vertical = VLANE.TOP;
                break;
            }

            return newBlock;
        }

        /// <summary>
        /// Marks each blocking block's cell as taken, but returns false at once if any blocking
        /// block shares neither lane with this one. Otherwise this block is moved to the first free
        /// cell, scanning each column bottom to top from left to right, and true is returned; false
        /// comes back only when all nine cells are taken. The block can move even if its own cell
        /// was free: at RIGHT/TOP with one blocker at RIGHT/BOTTOM it becomes LEFT/BOTTOM. An empty
        /// array always gives LEFT/BOTTOM, while a lone blocker at RIGHT/TOP fails a block at
        /// LEFT/BOTTOM.
        /// </summary>
        public bool fitInto(Block[] blockingBlocks) {
            bool[,] cells = new bool[3, 3]
            {
                {true,true,true},
                {true,true,true},
                {true,true,true}
            };

            foreach (Block block in blockingBlocks) {
                int x = 0;
                int y = 0;
                switch (block.horizontal) {
                case HLANE.LEFT:
                    x = 0;
                    break;
                case HLANE.MIDDLE:
                    x = 1;
                    break;
                case HLANE.RIGHT:
                    x = 2;
                    break;
                }
                switch (block.vertical) {
                case VLANE.BOTTOM:
                    y = 0;
                    break;
                case VLANE.MIDDLE:
                    y = 1;
                    break;
                case VLANE.TOP:
                    y = 2;
                    break;
                }
                cells[x, y] = false;
                if (block.horizontal != this.horizontal && block.vertical != this.vertical) {
                    return false;
                }
            }

            for (int x = 0; x < 3; x++) {
                for (int y = 0; y < 3; y++) {
                    if (cells[x, y]) {
                        switch (x) {
                        case 0:
                            horizontal = HLANE.LEFT;
                            break;
                        case 1:
                            horizontal = HLANE.MIDDLE;
                            break;
                        case 2:
                            horizontal = HLANE.RIGHT;
                            break;
                        }
                        switch (y) {
                        case 0:
                            vertical = VLANE.BOTTOM;
                            break;
                        case 1:
                            vertical = VLANE.MIDDLE;
                            break;
                        case 2:
                            vertical = VLANE.TOP;
                            break;
                        }
                        return true;
                    }
                }
            }

            //sanity check
            Debug.LogError ("Unable to fit block!!!");
            return false;
        }

        public Vector3 getPosition(float positionZ) {
            Vector3 pos = new Vector3 (0, 0, positionZ);
            setPosition (ref pos);
            return pos;
        }

        /// <summary>
        /// Only x and y are written, with x at -1, 0 or 1 and y at 0, 1 or 2; z keeps whatever the
        /// caller passed.
        /// </summary>
        public void setPosition(ref Vector3 pos) {
            switch (horizontal) {
            case HLANE.LEFT:
                pos.x = -1;
                break;
            case HLANE.MIDDLE:
                pos.x = 0;
                break;
            case HLANE.RIGHT:
                pos.x = 1;
                break;
            }
            switch (vertical) {
            case VLANE.BOTTOM:
                pos.y = 0;
                break;
            case VLANE.MIDDLE:
                pos.y = 1;
                break;
            case VLANE.TOP:
                pos.y = 2;
                break;
            }
        }

        public void createCollider(GameObject container) {
            BoxCollider bc = container.AddComponent<BoxCollider> ();
            bool mirrored = false;
            // A container turned 180 degrees about Y has its local x reversed, so left and right
            // offsets are swapped to keep the collider on the same side in the world.
            if (Mathf.RoundToInt (container.transform.localEulerAngles.y) == 180) {
                mirrored = true;
            }
            Vector3 size = new Vector3 (0.5f, 0.5f, 0.5f);
            float halfSizeY = size.y / 2;
            float halfSizeX = size.x / 2;
            bc.size = size;

            // With half size 0.25, the centre x is ±1 to match setPosition. The centre y is 0.25,
            // 1 or 2, so the bottom box rests on the ground and the others sit at lane heights 1
            // and 2.
            Vector3 center = Vector3.zero;
            switch (horizontal) {
            case HLANE.LEFT:
                    center.x = mirrored ? halfSizeX * 4: -(halfSizeX * 4);
                break;
            case HLANE.MIDDLE:
                center.x = 0;
                break;
            case HLANE.RIGHT:
                center.x = mirrored ? -(halfSizeX * 4) : halfSizeX * 4;
                break;
            }
            switch (vertical) {
            case VLANE.BOTTOM:
                center.y = halfSizeY;
                break;
            case VLANE.MIDDLE:
                center.y = halfSizeY * 4;
                break;
            case VLANE.TOP:
                center.y = halfSizeY * 8;
                break;
            }
            bc.center = center;
            bc.isTrigger = true;
        }
    }

}
