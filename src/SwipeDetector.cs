/*
 * Turns a left-button press and release into a swipe and raises the serialized UnityEvents for
 * left and right swipes. Update stores the pointer position and time on press. On release it
 * measures the displacement and speed, and only when both pass their thresholds does it classify
 * the direction by angle, first against the X axis and then against the Y axis. Nothing is tracked
 * while swipeController is inactive.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

//<summary>
//	テスト用アタッチスクリプト
//</summary>
public class SwipeDetector : MonoBehaviour, IEventSystemHandler {
	public GameObject swipeController;

	/// <summary>
	/// 文字を表示する矩形領域の幅
	/// </summary>
	private const int mMessageWidth = 200;

	/// <summary>
	/// 文字を表示する矩形領域の高さ
	/// </summary>
	private const int mMessageHeight = 64;

	private const float mAngleRange = 30;      //スワイプを4方向のどれかに割り振るための範囲(0～45で指定)
	private const float mMinSwipeDist = 50.0f; //スワイプを認識するのに必要な最低距離
	private const float mMinVelocity = 1000.0f;  //スワイプを認識するのに必要な最低速度

	[System.Serializable] public class OnSwipeLeftEvent : UnityEvent {}
	[SerializeField] OnSwipeLeftEvent m_OnSwipeLeft = new OnSwipeLeftEvent();

	[System.Serializable] public class OnSwipeRightEvent : UnityEvent {}
	[SerializeField] OnSwipeRightEvent m_OnSwipeRight = new OnSwipeRightEvent();

	private Vector2 mStartPosition;       //スワイプ開始位置
	private float mSwipeStartTime;        //スワイプ開始時刻

	private readonly Vector2 mXAxis = new Vector2(1.0f, 0.0f);
	private readonly Vector2 mYAxis = new Vector2(0.0f, 1.0f);

	private void swipedLeft(){

		m_OnSwipeLeft.Invoke();
	}
	private void swipedRight(){

		m_OnSwipeRight.Invoke();
	}

	//毎フレーム更新処理
	private void Update () {
		if(!swipeController.activeSelf){
			return;
		}
		//スワイプ開始(ボタンを押したとき)
		if (Input.GetMouseButtonDown(0)) {
			mStartPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			mSwipeStartTime = Time.time;
		}

		//スワイプ終了(ボタン話したとき)
		if (Input.GetMouseButtonUp(0)) {
			// Time.time is in seconds, so the speed is in pixels per second. For example, 120 px
			// in 0.1 s gives 1200, which is above mMinVelocity, and 120 exceeds mMinSwipeDist, so
			// the swipe counts.
			float deltaTime = Time.time - mSwipeStartTime;
			Vector2 swipeVector = new Vector2(Input.mousePosition.x, Input.mousePosition.y) - mStartPosition;

			//スワイプ終了判定
			if ((swipeVector.magnitude / deltaTime > mMinVelocity) && (swipeVector.magnitude > mMinSwipeDist)) {//速度と距離
				swipeVector.Normalize();   //単位ベクトルに変換

				//X軸との内積から角度を求める
				float dot = Vector2.Dot(swipeVector, mXAxis);
				// Acos of the unit vector's dot product gives 0 to 180 degrees. Under mAngleRange
				// means right, and within mAngleRange of 180 means left; a swipe 20° off
				// horizontal gives 20, so it is right.
				dot = Mathf.Acos(dot) * Mathf.Rad2Deg;
				if (dot < mAngleRange) {
					//右方向
					OnSwipeRight();
					// Returning keeps a horizontal match from also being tested vertically.
					return;
				} else if ((180.0f - dot) < mAngleRange) {
					//左方向
					OnSwipeLeft();
					return;
				}

				//Y軸との内積から角度を求める
				dot = Vector2.Dot(swipeVector, mYAxis);
				// Near 0 means up and near 180 means down. A 45° swipe matches no sector while the
				// range is 30.
				dot = Mathf.Acos(dot) * Mathf.Rad2Deg;
				if (dot < mAngleRange) {
					//上方向
					OnSwipeTop();
				} else if ((180.0f - dot) < mAngleRange) {
					//下方向
					OnSwipeBottom();
				}
			}
		}
	}

	//左方向にスワイプを検出した際にコールされる
	private void OnSwipeLeft() {
		swipedLeft();
	}

	//右方向にスワイプを検出した際にコールされる
	private void OnSwipeRight() {
		swipedRight();
	}

	//上方向にスワイプを検出した際にコールされる
	private void OnSwipeTop() {

	}

	//下方向にスワイプを検出した際にコールされる
	private void OnSwipeBottom() {

	}
}
