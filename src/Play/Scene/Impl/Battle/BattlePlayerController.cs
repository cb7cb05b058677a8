/*
 * Drives the player piece in a grid battle: it spawns the piece when joining the scene, turns a
 * tap on a cell's top face into a path, and hops the piece along that path one cell at a time each
 * frame. Touch handlers fill mMoveList only while the battle is started. MovePlayer takes one cell
 * at a time, checks the hop with CanMove, and UpdateMoveInfo sets an arc from the piece's current
 * position to the next cell's top. When bricks land on the piece's cell, OnAddBricks either ends
 * the battle or sends the piece back to mPrePosition.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Common.Manager;
using Common.Event;
using Common.Pool;
using Common.Touch;
using Audio;

namespace Play.Scene.Impl.Battle
{
	public class BattlePlayerController: BattleController
	{
		
		private const float DEFAULT_MOVE_SPEED = 5f;
		/// <summary>
		/// Vertical acceleration for hops between cells of different height; it is negative, so
		/// each arc rises and then falls.
		/// </summary>
		private const float DEFAULT_ACCELERATE = -30;

		/// <summary>
		/// Static, so every instance shares it; ShowEffectFromPool takes click effects from it and
		/// returns them.
		/// </summary>
		private static Pool<GameObject> CLICK_EFFECT_POOL = new Pool<GameObject>(
			new GameObjectCreator(Resources.Load<GameObject>("battle/effect/effect_click")));
		
		

		private bool mIsStart;
		
		/// <summary>
		/// Cell the piece last stood on; a hop in progress runs from here to mCurPosition.
		/// </summary>
		private int mPrePosition;
		
		/// <summary>
		/// Cell the piece stands on, or the cell it is hopping to.
		/// </summary>
		private int mCurPosition;

		private bool mIsMoving;
		
		private Vector3 mFrom;
		
		private Vector3 mTo;
		
		private float mVerticalSpeed;

		private float mAccelerate;
		
		private float mMoveTotalTime;
		
		private float mMoveTime;
		
		/// <summary>
		/// Remaining cells of the tapped path, without the start cell; MovePlayer takes them from
		/// the front.
		/// </summary>
		private List<int> mMoveList = new List<int>();
		
		/// <summary>
		/// Cleared when a touch drags more than 50 units or zooms, so only a near-stationary tap
		/// moves the piece.
		/// </summary>
		private bool mEnableTouch;
		
		private Vector3 mTouchPosition;
		
		private Transform mPlayer;
	
		public BattlePlayerController(BattleScene battleScene, BattleModel model, EventDispatcher eventDispatcher) : base(battleScene, model, eventDispatcher)
		{
			
		}

		public override void OnJoinScene()
		{
			base.OnJoinScene();
			mPlayer = Object.Instantiate(Resources.Load<GameObject>("battle/player")).transform;
			battleScene.Player = mPlayer;
			eventDispatcher.AddEventListener("pre_start", OnPreStart);
			eventDispatcher.AddEventListener("start", OnStartBattle);
			eventDispatcher.AddEventListener("finish", OnFinishBattle);
			model.AddEventListener(BattleModelEvent.AddBricks, OnAddBricks);
			TouchManager.Instance.AddEventListener(TouchEvent.TouchStart, OnTouchStart);
			TouchManager.Instance.AddEventListener(TouchEvent.TouchMove, OnTouchMove);
			TouchManager.Instance.AddEventListener(TouchEvent.TouchEnd, OnTouchEnd);
			TouchManager.Instance.AddEventListener(TouchEvent.TouchZoom, OnTouchZoom);
		}

		private void OnPreStart(IEvent evt)
		{
			mPlayer.position = battleScene.GetTop(model.TargetPosition);
			mCurPosition = model.TargetPosition;
			mPrePosition = mCurPosition;
		}
		
		private void OnStartBattle(IEvent evt)
		{
			mIsStart = true;
			// After a revive the piece stands on model.TargetPosition, even if it was caught mid-hop.
			mCurPosition = model.TargetPosition;
			mPrePosition = mCurPosition;
			mMoveList.Clear();
			mIsMoving = false;
		}

		private void OnFinishBattle(IEvent evt)
		{
			mIsStart = false;
		}

		/// <summary>
		/// If bricks cover the destination after at least half the hop has run, or cover both
		/// cells, the battle finishes. Otherwise the piece turns back to mPrePosition, and a new
		/// arc starts from its mid-air position. For example, with a 0.4 s hop, 0.1 s elapsed and
		/// only the destination covered, the piece returns.
		/// </summary>
		private void OnAddBricks(IEvent evt)
		{
			AddBricksData data = (AddBricksData)evt.Data;
			if (data.positions.Contains(mCurPosition))
			{
				if (mMoveTime >= mMoveTotalTime * 0.5f)
				{
					eventDispatcher.Dispatch("finish", null);
				}
				else
				{
					if(data.positions.Contains(mPrePosition))
					{
						eventDispatcher.Dispatch("finish", null);
					}
					else
					{
						mCurPosition = mPrePosition;
						UpdateMoveInfo();
					}
				}
			}
		}
		
		private void OnTouchStart(IEvent evt)
		{
			if (!mIsStart)
			{
				return;
			}
			mEnableTouch = true;
			mTouchPosition = ((TouchData)evt.Data).position;
		}

		private void OnTouchMove(IEvent evt)
		{
			if (!mIsStart)
			{
				return;
			}
			// Measured in the same screen units as the touch positions.
			if (Vector3.Distance(((TouchMoveData)evt.Data).position, mTouchPosition) > 50)
			{
				mEnableTouch = false;
			}
		}

		private void OnTouchEnd(IEvent evt)
		{
			if (!mIsStart || !mEnableTouch || battleScene.IsLock)
			{
				return;
			}
			TouchEndData data = (TouchEndData)evt.Data;
			Ray ray = Camera.main.ScreenPointToRay(data.position);
			RaycastHit hit;
			if (Physics.Raycast(ray, out hit))
			{
				// Only hits on upward-facing surfaces (cell tops) count; hits on the side of a
				// cell are ignored.
				if (hit.normal != Vector3.up)
				{
					return;
				}

				Vector3 point = hit.point;
				int position = battleScene.GetGridPosition(point);
				if (position < 0)
				{
					return;
				}
				
				// The path starts from mCurPosition, where a hop in progress ends. Index 0 is that
				// start cell, so it is skipped when filling mMoveList.
				List<int> path = PathUtil.Find(model.Grid, model.Row, model.Column, mCurPosition, position);
				
				if (path != null)
				{
					mMoveList.Clear();
					for (int i = 1; i < path.Count; i++)
					{
						mMoveList.Add(path[i]);
					}
					OnClickSuccess(position);
				}
				else
				{
					OnClickFail();
				}
			}
		}

		/// <summary>
		/// Allows a hop when the target is at most one higher than the source (any drop is allowed)
		/// and the cells are orthogonal neighbours. For example, going from height 2 to an adjacent
		/// 3 gives 2+1&gt;=3 and a distance of 1, so the hop is allowed; going to 4 fails.
		/// </summary>
		private bool CanMove(int fromGridPosition, int toGridPosition)
		{
			
			int fromValue = model.Grid[fromGridPosition];
			int toValue = model.Grid[toGridPosition];

			if (fromValue + 1 >= toValue)
			{
				int fromRow;
				int fromColumn;
				model.GetRowAndColumnIndex(fromGridPosition, out fromRow, out fromColumn);
				
				int toRow;
				int toColumn;
				model.GetRowAndColumnIndex(toGridPosition, out toRow, out toColumn);

				if (Mathf.Abs(fromRow - toRow) + Mathf.Abs(fromColumn - toColumn) == 1)
				{
					return true;
				}
				return false;
			}
			return false;
		}

		private void OnTouchZoom(IEvent evt)
		{
			mEnableTouch = false;
		}

		private void OnClickFail()
		{
			AudioManager.Instance.PlaySound("audio/sound_clickfail", false);
			eventDispatcher.Dispatch("click_fail", null);
		}

		private void OnClickSuccess(int gridPosition)
		{
			AudioManager.Instance.PlaySound("audio/sound_click", false);
			ShowClickEffect(battleScene.GetTop(gridPosition));
			eventDispatcher.Dispatch("click_success", null);
		}

		private void ShowClickEffect(Vector3 position)
		{
			CoroutineManager.Instance.StartCoroutine(ShowEffectFromPool(CLICK_EFFECT_POOL, position, 0.5f));
		}

		private IEnumerator ShowEffectFromPool(Pool<GameObject> pool, Vector3 position, float time)
		{
			// The effect is released back to the pool after the given number of seconds.
			GameObject effect = pool.Create();
			effect.transform.position = position;
			yield return new WaitForSeconds(time);
			pool.Release(effect);
		}

		public override void Update(float time)
		{
			if (!mIsStart)
			{
				return;
			}
			base.Update(time);
			MovePlayer(time);
		
		}

		private void MovePlayer(float time)
		{
			if (mIsMoving)
			{
				mMoveTime += time;
				if (mMoveTime >= mMoveTotalTime)
				{
					// When the hop ends, the piece snaps to mTo so the last frame doesn't
					// overshoot.
					mIsMoving = false;
					battleScene.Player.position = mTo;
					mPrePosition = mCurPosition;
					// The model target changes only when a hop ends, on a cell the piece has reached.
					model.SetTarget(mCurPosition);
				}
				else
				{
					// The piece moves sideways linearly with progress. Its height follows y0 + v·t
					// + ½·a·t², which UpdateMoveInfo tuned to reach mTo.y at mMoveTotalTime.
					float progress = mMoveTime / mMoveTotalTime;
					Vector3 position = new Vector3(
						mFrom.x + (mTo.x - mFrom.x) * progress,
						mFrom.y + mVerticalSpeed * mMoveTime + 0.5f * mAccelerate * mMoveTime * mMoveTime,
						mFrom.z + (mTo.z - mFrom.z) * progress
					);
					battleScene.Player.position = position;
				}
			}
			else
			{
				if(mMoveList.Count > 0)
				{
					int nextGridPosition = mMoveList[0];
					// Each step is checked against the current grid, since bricks may have changed
					// heights after the path was found; a blocked step drops the rest of the path.
					if (!CanMove(mCurPosition, nextGridPosition))
					{
						mMoveList.Clear();
						return;
					}
				
					mCurPosition = nextGridPosition;
					mMoveList.RemoveAt(0);
					UpdateMoveInfo();
				}
			}
		}

		private void UpdateMoveInfo()
		{
			mFrom = battleScene.Player.position;
			mTo = battleScene.GetTop(mCurPosition);
			// Hops between cells of the same height use zero acceleration, so the piece slides
			// flat.
			bool horizontal = Mathf.Abs(mFrom.y - mTo.y) <= 0.01f;
			// Duration is the straight-line distance divided by speed 5; for example, a distance
			// of 1 gives 0.2 s.
			mMoveTotalTime = Vector3.Distance(mFrom, mTo) / DEFAULT_MOVE_SPEED;
			mMoveTime = 0;
			mAccelerate = horizontal ? 0 : DEFAULT_ACCELERATE;
			// The starting vertical speed is chosen so the arc ends at the target height. For
			// example, with a rise of 1, T=0.2 and a=-30, it is (1+0.6)/0.2 = 8.
			mVerticalSpeed = (mTo.y - mFrom.y - 0.5f * mAccelerate * mMoveTotalTime * mMoveTotalTime) / mMoveTotalTime;
			FaceToDestination();
			mIsMoving = true;
		}

		private void FaceToDestination()
		{
			// Turns the piece to face the hop in the xz plane, measuring the angle from +z; a
			// negative x makes the angle negative.
			Vector2 direction = new Vector2(mTo.x - mFrom.x, mTo.z - mFrom.z);
			float angle = Vector2.Angle(Vector2.up, direction);
			if (direction.x < 0)
			{
				angle = -angle;
			}
			battleScene.Player.rotation = Quaternion.AngleAxis(angle, Vector3.up);
		}

		public override void OnLeaveScene()
		{
			// Destroys the piece and removes every listener added in OnJoinScene.
			Object.Destroy(mPlayer.gameObject);
			mPlayer = null;
			battleScene.Player = null;
			eventDispatcher.RemoveEventListener("pre_start", OnPreStart);
			eventDispatcher.RemoveEventListener("start", OnStartBattle);
			eventDispatcher.RemoveEventListener("finish", OnFinishBattle);
			model.RemoveEventListener(BattleModelEvent.AddBricks, OnAddBricks);
			TouchManager.Instance.RemoveEventListener(TouchEvent.TouchStart, OnTouchStart);
			TouchManager.Instance.RemoveEventListener(TouchEvent.TouchMove, OnTouchMove);
			TouchManager.Instance.RemoveEventListener(TouchEvent.TouchEnd, OnTouchEnd);
			TouchManager.Instance.RemoveEventListener(TouchEvent.TouchZoom, OnTouchZoom);
			base.OnLeaveScene();
		}
	}
}
