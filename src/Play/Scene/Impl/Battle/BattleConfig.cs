/*
 * Holds the table of brick shapes and picks one at random. Each BrickShape lists its cells as
 * GridIndex pairs inside a row × column box, plus focus, an index into that list naming one cell;
 * for the 2 × 3 entry with cells (0,0), (0,1), (0,2), (1,1) and focus 1, the focus cell is (0,1).
 * GetRandomShape draws uniformly over the static DATA array, so each of its 21 entries comes up
 * with chance 1/21.
 */
using UnityEngine;

namespace Play.Scene.Impl.Battle
{
    //一个格子的信息
    public struct GridIndex
    {
        /// <summary>
        /// Zero-based row and column of one cell.
        /// </summary>
        public int rowIndex;
        public int columnIndex;
        public GridIndex(int rowIndex,int columnIndex)
        {
            this.rowIndex = rowIndex;
            this.columnIndex = columnIndex;
        }
    }
    //一个砖头的形状数据
    public class BrickShape
    {
        //表示有row行,column列数据
        public int row;
        /// <summary>
        /// row and column give the bounding box; every cell in the table lies inside its entry's
        /// box.
        /// </summary>
        public int column;
        //具体有哪几个格子  (rowIndex  columnIndex)
        public GridIndex[] indices;
        //表示focus位置的点，是indices的哪一个点
        public int focus;
        /// <summary>
        /// Arguments are stored as given, and the indices array is kept by reference.
        /// </summary>
        public BrickShape(int row,int column,GridIndex[] indices,int focus)
        {
            this.row = row;
            this.column = column;
            this.indices = indices;
            this.focus = focus;
            // Only a focus at or past the end of indices is reported; the error is logged and the
            // shape is still built.
            if(this.focus >= this.indices.Length)
            {
                Debug.LogError("不合法的focus");
            }
        }
    }
    //游戏参数
    public class BattleConfig
    {
        public BattleConfig()
        {
        }

        public static BrickShape GetRandomShape()
        {
            // Random.Range with int arguments excludes the upper bound, so the index runs from 0
            // to DATA.Length - 1. The shared instance is returned, not a copy, so a caller that
            // changes it changes later draws.
            return DATA[Random.Range(0,DATA.Length)];
        }

         //砖头配置表
        private static BrickShape[] DATA = new BrickShape[]{
            //第一堆
            new BrickShape(1,1,new GridIndex[]{
            new GridIndex(0,0),
            },0),

            //第二堆
            new BrickShape(1,2,new GridIndex[]{
            new GridIndex(0,0),new GridIndex(0,1),
            },0),
            //第三堆
            new BrickShape(2,1,new GridIndex[]{
            new GridIndex(0,0),new GridIndex(1,0),
            },0),
            //第四堆
            new BrickShape(1,3,new GridIndex[]{
            new GridIndex(0,0),new GridIndex(0,1),new GridIndex(0,2),
            },1),
            //第五堆
            new BrickShape(3,1,new GridIndex[]{
            new GridIndex(0,0),new GridIndex(1,0),new GridIndex(2,0),
            },1),
            //第六堆
            new BrickShape(2,2,new GridIndex[]{
            new GridIndex(1,0),new GridIndex(1,1),new GridIndex(0,1),
            },1),
            new BrickShape(2,2,new GridIndex[]{
            new GridIndex(0,0),new GridIndex(0,1),new GridIndex(1,1),
            },1),
            new BrickShape(2,2,new GridIndex[]{
            new GridIndex(0,0),new GridIndex(1,0),new GridIndex(1,1),
            },1),
            new BrickShape(2,2,new GridIndex[]{
            new GridIndex(0,0),new GridIndex(0,1),new GridIndex(1,0),
            },0),
            //第七堆
            new BrickShape(2,3,new GridIndex[]{
            new GridIndex(0,0),new GridIndex(0,1),new GridIndex(0,2),new GridIndex(1,1),
            },1),
            new BrickShape(2,3,new GridIndex[]{
            new GridIndex(0,1),new GridIndex(1,0),new GridIndex(1,1),new GridIndex(1,2),
            },2),
            new BrickShape(3,2,new GridIndex[]{
            new GridIndex(0,1),new GridIndex(1,0),new GridIndex(1,1),new GridIndex(2,1),
            },2),
            new BrickShape(3,2,new GridIndex[]{
            new GridIndex(0,0),new GridIndex(1,0),new GridIndex(1,1),new GridIndex(2,0),
            },1),
            new BrickShape(3,2,new GridIndex[]{
            new GridIndex(0,0),new GridIndex(0,1),new GridIndex(1,1),new GridIndex(2,1),
            },1),
            new BrickShape(3,2,new GridIndex[]{
            new GridIndex(0,1),new GridIndex(1,1),new GridIndex(2,0),new GridIndex(2,1),
            },3),
            new BrickShape(2,3,new GridIndex[]{
            new GridIndex(0,0),new GridIndex(0,1),new GridIndex(0,2),new GridIndex(1,2),
            },2),
            new BrickShape(2,3,new GridIndex[]{
            new GridIndex(0,0),new GridIndex(0,1),new GridIndex(0,2),new GridIndex(1,0),
            },0),
            new BrickShape(2,3,new GridIndex[]{
            new GridIndex(0,1),new GridIndex(0,2),new GridIndex(1,0),new GridIndex(1,1),
            },3),
            new BrickShape(2,3,new GridIndex[]{
            new GridIndex(0,0),new GridIndex(0,1),new GridIndex(1,1),new GridIndex(1,2),
            },1),
            new BrickShape(3,2,new GridIndex[]{
            new GridIndex(0,0),new GridIndex(1,0),new GridIndex(1,1),new GridIndex(2,1),
            },2),
            new BrickShape(3,2,new GridIndex[]{
            new GridIndex(0,1),new GridIndex(1,0),new GridIndex(1,1),new GridIndex(2,0),
            },1),
        };
    }
}
