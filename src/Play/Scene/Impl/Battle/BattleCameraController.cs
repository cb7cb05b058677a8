/*
 * Drives the main camera as an orbit around a center point on the battle board, turning it with
 * touch drags, zooming it with pinches and easing it into scripted poses. The orbit lives in
 * mCenter, mForward (horizontal heading), mAngle (elevation) and mPerDistance, and GetTransform
 * turns them into a position and rotation. UpdateCamera writes that pose at once, while
 * UpdateCameraView and MoveCamera tween to it with a DOTween sequence and hold mLockCamera until
 * the sequence ends. Touch input acts only between the start and finish events, and only while
 * neither the scene lock nor mLockCamera is set. A released drag leaves a velocity that Update
 * decays each frame, and Update also slides mCenter toward mTargetCenter, which follows the
 * model's target position.
 */
using System;
using Common.Event;
using Common.Touch;
using DG.Tweening;
using UnityEngine;

namespace Play.Scene.Impl.Battle
{
	public class BattleCameraController : BattleController
	{
		// far 表示描摹基准面
		private const float far = 3f;
		/// <summary>
		/// Distance multiple that MoveCamera restores; times defaultPerDistance it puts the camera
		/// 1.5 × 8 = 12 units from the center.
		/// </summary>
		private const float start = 1.5f;
		/// <summary>
		/// Lower bound of mDistanceMultiple, with far as the upper one, so the board-view distance
		/// stays between 0.8 × 8 = 6.4 and 3 × 8 = 24 units.
		/// </summary>
		private const float near = 0.8f;
		/// <summary>
		/// maxAngle and minAngle bound mAngle, the elevation in degrees: 0 looks level at the
		/// center and 70 looks steeply down on it; startAngle is the elevation MoveCamera resets
		/// to.
		/// </summary>
		private const float maxAngle = 70f;
		private const  float startAngle = 45f; 
		private const  float minAngle = 0f;
		/// <summary>
		/// Units per second that UpdateCenter moves mCenter toward mTargetCenter.
		/// </summary>
		private const float centerMoveSpeed = 5f;
		private const float perDistanceMoveSpeed = 4f;
		// 横向触摸比例
		private const float horizonalSensitive = 0.15f;
		// 纵向触摸比例
		private const float verticalSensitive = 0.15f;
		//缩放比例
		private const float zoomSensitive = 0.005f;
		// 惯性比例
		private const float inertiaRate = 0.9f;

		private const float defaultPerDistance = 8f;
		
		private static Vector3 PLAYER_VIEW_OFFSET = new Vector3(0,1,0);
		/// <summary>
		/// Fixed distance in player view; zoom is ignored there, so mDistanceMultiple keeps its
		/// board-view value for the way back.
		/// </summary>
		private const float viewPlayerDistance = 6f;
		/// <summary>
		/// Seconds taken by view-change tweens and by the request_start move.
		/// </summary>
		private const float dampTime = 0.3f;


		private Vector3 mCenter;
		private Vector3 mTargetCenter;
		private float mPerDistance;
		//与水平面的夹角
		private float mAngle;
		/// <summary>
		/// Zoom factor kept in [near, far]; mPerDistance is rebuilt from it on zoom and whenever
		/// board view is restored.
		/// </summary>
		private float mDistanceMultiple;
		//描摹基准面在水平面的投影与前方的单位向量
		private Vector3 mForward;
		private bool mEnableTouch;
		// 惯性
		private bool inertiaMove;
		// 惯性的 横向角度速度
		private float horizonalMove;
		// 惯性的 纵向角度速度
		private float verticalMove;
		//是否是观察主角视角
		private bool mViewPlayer;

		/// <summary>
		/// True while a tween sequence owns the camera; touch handlers and Update return early so
		/// they don't write the transform mid-tween.
		/// </summary>
		private bool mLockCamera;
		private Sequence mSequence;

		public BattleCameraController(BattleScene battleScene,BattleModel model,EventDispatcher eventDispatcher)
			:base(battleScene,model,eventDispatcher)
		{
		
		}

		public override void OnJoinScene()
		{
			base.OnJoinScene();
			eventDispatcher.AddEventListener("pre_start",OnPreStart);
			eventDispatcher.AddEventListener("request_start",OnRequestStart);
			eventDispatcher.AddEventListener("start",OnStart);
			eventDispatcher.AddEventListener("finish",OnFinish);
			eventDispatcher.AddEventListener("view_change",OnViewChange);
			model.AddEventListener(BattleModelEvent.TargetPositionUpdate,OnTargetPositionUpdate);
			// 触摸事件监听
			TouchManager.Instance.AddEventListener(TouchEvent.TouchStart,OnTouchStart);
			TouchManager.Instance.AddEventListener(TouchEvent.TouchMove,OnTouchMove);
			TouchManager.Instance.AddEventListener(TouchEvent.TouchEnd,OnTouchEnd);
			TouchManager.Instance.AddEventListener(TouchEvent.TouchZoom,OnTouchZoom);
		}

		private void OnViewChange(IEvent evt)
		{
			mViewPlayer = !mViewPlayer;
			UpdateCameraView();
		}

		private void UpdateCameraView()
		{
			mLockCamera = true;
			// Any running tween is killed first so only one sequence moves the camera.
			StopSequence();

			Vector3 position;
			Quaternion rotation;
			if(mViewPlayer)
			{
				mCenter = GetPlayerCenter();
				mPerDistance = viewPlayerDistance;
				GetTransform(mForward,mAngle,mPerDistance,out position,out rotation);
			}
			else
			{
				mCenter = GetWorldCenter();
				mPerDistance = mDistanceMultiple * defaultPerDistance;
				GetTransform(mForward,mAngle,mPerDistance,out position,out rotation);
			}

			// Leftover drag velocity and any pending center slide are dropped, so nothing moves
			// the camera once the tween releases the lock.
			inertiaMove = false;
			mTargetCenter = mCenter;
			Transform cameraTransform = Camera.main.transform;
			mSequence = DOTween.Sequence();
			mSequence.Append(cameraTransform.DOMove(position,dampTime));
			mSequence.Join(cameraTransform.DORotateQuaternion(rotation,dampTime));
			mSequence.AppendCallback(OnCompleted);
		}

		void OnCompleted()
		{
			mSequence = null;
			mLockCamera = false;
		}

		private void OnTargetPositionUpdate(IEvent evt)
		{
			if(mViewPlayer)
			{
				mTargetCenter = GetPlayerCenter();
				inertiaMove = false;
			}
			else
			{
				mTargetCenter = GetWorldCenter();
			}
		}

		private void OnPreStart(IEvent evt)
		{
			// 由俯视 切换为透视
			mViewPlayer = false;
			// Intro pose: the standard pose raised one unit and pitched 10 degrees about world x,
			// reached over one second.
			MoveCamera(Vector3.up,Quaternion.AngleAxis(-10,Vector3.right),1);
		}

	
		private void OnRequestStart(IEvent evt)
		{
			mViewPlayer = false;
			MoveCamera(
				Vector3.zero,
				Quaternion.identity,
				dampTime,()=>{
					// start is dispatched only after the camera has settled, and its handler here
					// is what enables touch.
					eventDispatcher.Dispatch("start");
				}
			);
		}

		/// <summary>
		/// Resets heading to world forward, elevation to startAngle and zoom to start, discarding
		/// any player rotation or zoom, then tweens to that pose with the offsets applied.
		/// </summary>
		private void MoveCamera(Vector3 offset,Quaternion offsetRotation,float time,Action callback = null)
		{
			mLockCamera = true;
			StopSequence();

			mCenter = GetWorldCenter();
			mTargetCenter = mCenter;

			mForward = Vector3.forward;
			mAngle = startAngle;
			mDistanceMultiple = start;
			mPerDistance = defaultPerDistance * mDistanceMultiple;

			Vector3 position;
			Quaternion rotation;
			GetTransform(mForward,mAngle,mPerDistance,out position,out rotation);
			position += offset;
			// Left-multiplying applies offsetRotation in world space after the orbit rotation.
			rotation = offsetRotation * rotation;
	
			Transform cameraTransform = Camera.main.transform;
			mSequence = DOTween.Sequence();
			mSequence.Append(cameraTransform.DOMove(position,time));
			mSequence.Join(cameraTransform.DORotate(rotation.eulerAngles,time));
			mSequence.AppendCallback(()=>
			{
				mSequence = null;
				mLockCamera = false;
				if(callback != null)
				{
					callback();
				}
			});
		}

		private Vector3 GetPlayerCenter()
		{
			// Needs Player assigned; the look point is one unit above it.
			return battleScene.Player.position + PLAYER_VIEW_OFFSET;
		}

		// 世界坐标系的中心点
		private Vector3 GetWorldCenter()
		{

	
			// x and z are the middle of the board, LeftBottom plus half the board width or depth;
			// y follows the top of the target cell so the view rises with the stack. With 5
			// columns of size 1, LeftBottom.x is -2.5 and center.x is 0.
			Vector3 leftBottom = battleScene.LeftBottom;
			Vector3 targetTop = battleScene.GetTop(model.TargetPosition);

			Vector3 center = Vector3.zero;
			center.x = leftBottom.x + battleScene.ItemSize.x * model.Column * 0.5f;
			center.y = targetTop.y;
			center.z = leftBottom.z + battleScene.ItemSize.z * model.Row * 0.5f;
			return center;
		}

		private void OnStart(IEvent evt)
		{
			mEnableTouch = true;
		}

		private void OnFinish(IEvent evt)
		{
			mEnableTouch = false;
		}

		private void OnTouchStart(IEvent evt)
		{
			// Touch does nothing before start, after finish, while the scene is locked or while a
			// tween runs.
			if(!mEnableTouch || battleScene.IsLock || mLockCamera)
			{
				return;
			}
			// 如果有惯性 停止
			inertiaMove = false;
		}

		private void OnTouchMove(IEvent evt)
		{
			if(!mEnableTouch || battleScene.IsLock || mLockCamera)
			{
				return;
			}

			TouchMoveData data = (TouchMoveData)evt.Data;
			// Drag offsets become degrees per event: an x offset of 20 yaws 3 degrees; y is
			// negated, so a positive y offset lowers the elevation. These values are also the
			// velocity inertia starts from.
			horizonalMove  = data.offset.x * horizonalSensitive;
			verticalMove  = -data.offset.y * verticalSensitive;
	
			UpdateHorizonalVerticalMove();
			UpdateCamera();
		}

		private void OnTouchEnd(IEvent evt)
		{
			if(!mEnableTouch || battleScene.IsLock || mLockCamera)
			{
				return;
			}
			// 给这次的惯性赋值
			TouchEndData data = (TouchEndData)evt.Data;
			// The release offset seeds inertia, which Update decays by 0.9 each frame.
			horizonalMove  = data.offset.x * horizonalSensitive;
			verticalMove  = -data.offset.y * verticalSensitive;
			inertiaMove = true;
		}

		private void OnTouchZoom(IEvent evt)
		{
			// Zoom is also ignored in player view, where the distance is fixed.
			if(!mEnableTouch || battleScene.IsLock || mViewPlayer || mLockCamera)
			{
				return;
			}
			TouchZoomData data = (TouchZoomData)evt.Data;
			// A positive pinch distance moves closer: 100 lowers the multiple by 0.5, say 1.5 to
			// 1.0, giving 8 units; the result is then clamped to [0.8, 3].
			mDistanceMultiple -= data.distance * zoomSensitive;
			mDistanceMultiple = Math.Min(far,Math.Max(mDistanceMultiple,near));
			mPerDistance = defaultPerDistance * mDistanceMultiple;
			UpdateCamera();
		}

		public override void Update(float time)
		{
			base.Update(time);
			// 如果惯性操作 更新
			if(battleScene.IsLock || mLockCamera)
			{
				return;
			}
			bool refresh = UpdateInertiaMove();
			// 更新中心点
			refresh = UpdateCenter() || refresh;

			if(refresh)
			{
				UpdateCamera();
			}
		}

		private bool UpdateCenter()
		{
			float distance = Vector3.Distance(mCenter,mTargetCenter);
			// Within 0.001 the center counts as arrived and no redraw is requested.
			if(distance <= 0.001f)
			{
				return false;
			}

			// At most step units per frame: with distance 2 and deltaTime 0.02, step is 0.1 and
			// Lerp by 0.05 covers exactly 0.1; closer than one step, it snaps to the target.
			float step = centerMoveSpeed * Time.deltaTime;
			if(distance < step)
			{
				mCenter = mTargetCenter;
			}
			else
			{
				mCenter = Vector3.Lerp(mCenter,mTargetCenter,step / distance);
			}

			return true;
		}


		// 返回值 是否执行过惯性操作
		private bool UpdateInertiaMove()
		{
			if(!inertiaMove)
			{
				return false;
			}

			// 以下为惯性操作
			horizonalMove *= inertiaRate;
			verticalMove *= inertiaRate;


			// Velocity decays before it is applied: a 3-degree drag moves 2.7, then 2.43, and so
			// on per frame.
			UpdateHorizonalVerticalMove();

			// Stops once both components are at most 0.001; this frame still returns true, so its
			// small step is drawn.
			if(Mathf.Abs(horizonalMove) <= 0.001f && Mathf.Abs(verticalMove) <= 0.001f)
			{
				// 停止惯性操作
				inertiaMove = false;
			}
			return true;
		}

		private void UpdateHorizonalVerticalMove()
		{
			// 横向拖拽
			mForward = Quaternion.AngleAxis(horizonalMove,Vector3.up) * mForward;
			// 纵向拖拽
			mAngle += verticalMove;
			// Elevation is clamped to [0, 70]; yaw turns mForward about world up, so it stays
			// horizontal and unit length.
			mAngle = Math.Max(minAngle,Math.Min(mAngle,maxAngle));
		}

		private void UpdateCamera()
		{
			Vector3 position;
			Quaternion rotation;
			GetTransform(mForward,mAngle,mPerDistance,out position,out rotation);
			// Writes the transform directly, without a tween.
			Camera.main.transform.position = position;
			Camera.main.transform.rotation = rotation;
		}

		private void GetTransform(Vector3 forward,float angle,float distance,out Vector3 position,out Quaternion rotation)
		{
			Vector3 axis;
			float horizonalAngle;
			// Forward and back are special-cased because their cross product with world forward is
			// zero and gives no axis.
			if(forward == Vector3.forward)
			{
				axis = Vector3.up;
				horizonalAngle = 0;
			}
			else if(forward == Vector3.back)
			{
				axis = Vector3.up;
				horizonalAngle = 180;
			}
			else
			{
				// Cross gives +up or -up and Angle is unsigned, so flipping a negative axis yields
				// a signed yaw about +up: world right gives +90, world left gives -90.
				axis = Vector3.Cross(Vector3.forward,forward);
				horizonalAngle = Vector3.Angle(Vector3.forward,forward);
				if(axis.y < 0)
				{
					axis *=-1;
					horizonalAngle *= -1;
				}
			}

			// Yaw about up, then pitch about right; position backs off distance units along the
			// view direction so the camera looks at mCenter. With yaw 0, pitch 45 and distance 12
			// it sits about 8.49 above and 8.49 behind the center.
			rotation = Quaternion.AngleAxis(horizonalAngle,axis) * Quaternion.AngleAxis(angle,Vector3.right);
			position = mCenter - rotation * Vector3.forward * distance;
		}

		private void StopSequence()
		{
			if(mSequence != null)
			{
				// Kill without completing skips the appended callback, so mLockCamera stays set;
				// callers that go on to animate start a new sequence that clears it.
				mSequence.Kill();
				mSequence = null;
			}
		}

		public override void OnLeaveScene()
		{
			// The tween is killed before the handlers are removed, so no completion callback runs
			// after leaving.
			StopSequence();
			eventDispatcher.RemoveEventListener("pre_start",OnPreStart);
			eventDispatcher.RemoveEventListener("request_start",OnRequestStart);
			eventDispatcher.RemoveEventListener("start",OnStart);
			eventDispatcher.RemoveEventListener("finish",OnFinish);
			eventDispatcher.RemoveEventListener("view_change",OnViewChange);
			model.RemoveEventListener(BattleModelEvent.TargetPositionUpdate,OnTargetPositionUpdate);
			TouchManager.Instance.RemoveEventListener(TouchEvent.TouchStart,OnTouchStart);
			TouchManager.Instance.RemoveEventListener(TouchEvent.TouchMove,OnTouchMove);
			TouchManager.Instance.RemoveEventListener(TouchEvent.TouchEnd,OnTouchEnd);
			TouchManager.Instance.RemoveEventListener(TouchEvent.TouchZoom,OnTouchZoom);
			base.OnLeaveScene();
		}

	}
}
