/*
 * Owns the battle model, the one event dispatcher all its controllers share and a set of named
 * lock counts, and converts between grid positions and world coordinates. The board is centered on
 * the origin, with LeftBottom as its corner and ItemSize as one cell. OnJoinScene adds its own
 * pre_start handler, which resets the model, before dispatching pre_start.
 */
using Common.Event;
using Common.Touch;
using UI;
using UnityEngine;
using Play.Panel;
using System.Collections.Generic;

namespace Play.Scene.Impl.Battle
{
	public class BattleScene : SceneBase
	{
		//事件派发器
		private EventDispatcher mEventDispatcher;
		//处于锁住状态的系统
		private Dictionary<string,int> mLockMapping;
		public BattleScene(IContext context, GameObject resGameObject) : base(context, resGameObject)
		{
			Model = new BattleModel();
			mEventDispatcher = new EventDispatcher();
			mLockMapping = new Dictionary<string, int>(2);
			// ItemSize must be set before LeftBottom uses it; for 5 columns of size 1,
			// LeftBottom.x is -2.5.
			ItemSize = Vector3.one;
		//计算左下角所在的世界坐标
			LeftBottom = new Vector3(-Model.Column * ItemSize.x * 0.5f,0,-Model.Row * ItemSize.z * 0.5f);

			// Every controller gets the same model and dispatcher, so they coordinate through its
			// events.
			AddSceneController(new MainPanelController(this,Model,mEventDispatcher));

			AddSceneController(new BattleSceneController(this,Model,mEventDispatcher));
			AddSceneController(new BattleCameraController(this,Model,mEventDispatcher));
			AddSceneController(new BattlePlayerController(this,Model,mEventDispatcher));
			AddSceneController(new BattleUIController(this,Model,mEventDispatcher));
			AddSceneController(new BattleEndController(this,Model,mEventDispatcher));
	
		}

		
		public BattleModel Model{ get ;private set ;}
		// 砖块大小
		public Vector3 ItemSize {get ;private set;}
		// 默认点左下角所在的世界坐标
		public Vector3 LeftBottom{ get ;private set ;}
		// 玩家飞机 便于相机跟随
		public Transform Player{ get ;set;}

		public override void OnJoinScene()
		{
			mEventDispatcher.AddEventListener("pre_start",OnPreStart);

			base.OnJoinScene();
		
			// Dispatched after the listener is added, so the model is reset on first entry too.
			mEventDispatcher.Dispatch("pre_start");
		}


		private void OnPreStart(IEvent evt)
		{
			Model.Reset();
		}

		//锁定情况下 不允许 相机旋转、飞机移动、菜单打开
		public void Lock(string key)
		{
			// Locks are counted per key: Lock("a") twice then UnLock("a") once leaves the scene
			// locked, and IsLock is true while any key is held.
			int lockCount = 0;
			if(mLockMapping.TryGetValue(key,out lockCount))
			{
				mLockMapping[key] = ++lockCount;
			}
			else
			{
				mLockMapping.Add(key,1);
			}
		}

		public void UnLock(string key)
		{
			int lockCount = 0;
			// Unlocking a key that isn't held does nothing; a key is removed when its count
			// reaches zero.
			if(mLockMapping.TryGetValue(key,out lockCount))
			{
				lockCount --;
				if(lockCount <= 0)
				{
					mLockMapping.Remove(key);
				}
				else
				{
					mLockMapping[key] = lockCount;
				}
			}
		}

		public bool IsLock
		{
			get
			{
				return mLockMapping.Count > 0;
			}
		}
		// 获得 position 的中心的底部位置
		public Vector3 GetBottom(int position)
		{
			int rowIndex,columnIndex;
			Model.GetRowAndColumnIndex(position,out rowIndex,out columnIndex);
			// Cell centers: with LeftBottom.x -2.5 and size 1, column 0 is at x -2.0 and column 4
			// at 2.0.
			Vector3 pos = new Vector3
			{
				x = LeftBottom.x + ItemSize.x * (columnIndex + 0.5f),
				y = LeftBottom.y,
				z = LeftBottom.z + ItemSize.z * (rowIndex + 0.5f),
			};

			return pos;
		}

		// 获得 position 的中心的顶部位置
		public Vector3 GetTop(int position)
		{
			int rowIndex,columnIndex;
			Model.GetRowAndColumnIndex(position,out rowIndex,out columnIndex);
			// The height is Model.Grid[position] cells above the floor, so a value of 0 gives
			// floor level.
			Vector3 pos = new Vector3
			{
				x = LeftBottom.x + ItemSize.x * (columnIndex + 0.5f),
				y = LeftBottom.y + ItemSize.y * Model.Grid[position],
				z = LeftBottom.z + ItemSize.z * (rowIndex + 0.5f),
			};

			return pos;
		}

		// 获得某个 世界坐标下的 position
		public int GetGridPosition(Vector3 pos)
		{
			// The far edges belong outside the board, so a row or column index is never Row or Column.
			if(pos.x < LeftBottom.x || pos.z < LeftBottom.z || 
				pos.x >= LeftBottom.x + ItemSize.x * Model.Column 
				|| pos.z >= LeftBottom.z + ItemSize.z * Model.Row)
			{
				// Any point off the board gives -1.
				return -1;
			}
			// 返回行数
			int rowIndex = (int) Mathf.Floor((pos.z - LeftBottom.z) / ItemSize.z) ;
			// 返回列数
			int columnIndex = (int) Mathf.Floor((pos.x - LeftBottom.x) / ItemSize.x);
			// Each index is the floor of the offset in cells: x -2.3 with LeftBottom.x -2.5 gives
			// column 0.
			return Model.GetPosition(rowIndex,columnIndex);
		}

		// 退出场景时响应
		public override void OnLeaveScene()
		{
			mEventDispatcher.RemoveEventListener("pre_start",OnPreStart);

			base.OnLeaveScene();
		
		}
	}
}
