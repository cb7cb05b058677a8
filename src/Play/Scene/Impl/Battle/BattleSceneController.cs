using System.Collections.Generic;
using System.Linq;
using Common.Event;
using UnityEngine;

namespace Play.Scene.Impl.Battle
{
	/// <summary>
	/// The floor, one cube per cell with its top at y = 0, and the bricks. From start to finish one
	/// drop at a time falls aimed at the piece's cell; when it lands each of its cells is one higher.
	/// </summary>
	public class BattleSceneController : BattleController
	{
		// A drop starts this far above the highest stack and falls at this speed, slow enough to run away.
		private const float DROP_HEIGHT = 10f;
		private const float DROP_SPEED = 4f;
		private static ColorRange BRICK_COLOR = new ColorRange(new Color(0.9f, 0.4f, 0.2f), new Color(0.2f, 0.5f, 0.9f));

		private List<GameObject> mFloor = new List<GameObject>();
		private List<GameObject> mBricks = new List<GameObject>();
		private List<GameObject> mDrop = new List<GameObject>();
		private List<int> mDropPositions = new List<int>();
		private float mDropHeight;
		private bool mIsStart;

		public BattleSceneController(BattleScene battleScene, BattleModel model, EventDispatcher eventDispatcher)
			: base(battleScene, model, eventDispatcher)
		{
		}

		public override void OnJoinScene()
		{
			base.OnJoinScene();
			for(int position = 0; position < model.Grid.Length; position++)
			{
				mFloor.Add(CreateCube("floor " + position, battleScene.GetBottom(position) + Vector3.down * (battleScene.ItemSize.y * 0.5f)));
			}
			eventDispatcher.AddEventListener("pre_start", OnPreStart);
			eventDispatcher.AddEventListener("start", OnStart);
			eventDispatcher.AddEventListener("finish", OnFinish);
		}

		private void OnPreStart(IEvent evt)
		{
			ClearBricks();
		}

		private void OnStart(IEvent evt)
		{
			mIsStart = true;
		}

		private void OnFinish(IEvent evt)
		{
			mIsStart = false;
		}

		public override void Update(float time)
		{
			base.Update(time);
			if(!mIsStart)
			{
				return;
			}
			if(mDrop.Count == 0)
			{
				StartDrop();
			}
			else
			{
				Fall(time);
			}
		}

		// A random shape placed so that its focus cell lies on the piece's cell; cells off the board are left out.
		private void StartDrop()
		{
			BrickShape shape = BattleConfig.GetRandomShape();
			GridIndex focus = shape.indices[shape.focus];
			int targetRow, targetColumn;
			model.GetRowAndColumnIndex(model.TargetPosition, out targetRow, out targetColumn);
			Color color = Color.Lerp(BRICK_COLOR.from, BRICK_COLOR.to, Random.value);
			foreach(GridIndex index in shape.indices)
			{
				int rowIndex = targetRow + index.rowIndex - focus.rowIndex;
				int columnIndex = targetColumn + index.columnIndex - focus.columnIndex;
				if(rowIndex < 0 || rowIndex >= model.Row || columnIndex < 0 || columnIndex >= model.Column)
				{
					continue;
				}
				int position = model.GetPosition(rowIndex, columnIndex);
				GameObject brick = CreateCube("brick " + position, battleScene.GetTop(position));
				brick.GetComponent<Renderer>().material.color = color;
				mDrop.Add(brick);
				mDropPositions.Add(position);
			}
			mDropHeight = model.Grid.Max() * battleScene.ItemSize.y + DROP_HEIGHT;
			Fall(0);
		}

		// Each brick stops on its own stack; the drop lands when the last one does.
		private void Fall(float time)
		{
			mDropHeight -= DROP_SPEED * time;
			bool landed = true;
			for(int i = 0; i < mDrop.Count; i++)
			{
				Vector3 top = battleScene.GetTop(mDropPositions[i]);
				landed = landed && mDropHeight <= top.y;
				top.y = Mathf.Max(top.y, mDropHeight) + battleScene.ItemSize.y * 0.5f;
				mDrop[i].transform.position = top;
			}
			if(landed)
			{
				List<int> positions = new List<int>(mDropPositions);
				mBricks.AddRange(mDrop);
				mDrop.Clear();
				mDropPositions.Clear();
				model.AddBricks(positions);
			}
		}

		private GameObject CreateCube(string name, Vector3 position)
		{
			GameObject cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
			cube.name = name;
			cube.transform.position = position;
			cube.transform.localScale = battleScene.ItemSize;
			return cube;
		}

		private void ClearBricks()
		{
			foreach(GameObject brick in mBricks.Concat(mDrop))
			{
				Object.Destroy(brick);
			}
			mBricks.Clear();
			mDrop.Clear();
			mDropPositions.Clear();
		}

		public override void OnLeaveScene()
		{
			ClearBricks();
			foreach(GameObject cube in mFloor)
			{
				Object.Destroy(cube);
			}
			mFloor.Clear();
			eventDispatcher.RemoveEventListener("pre_start", OnPreStart);
			eventDispatcher.RemoveEventListener("start", OnStart);
			eventDispatcher.RemoveEventListener("finish", OnFinish);
			base.OnLeaveScene();
		}
	}
}
