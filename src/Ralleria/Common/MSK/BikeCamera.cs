using UnityEngine;
using Ralleria.Control;

namespace Ralleria.Common.MSK
{
    /// <summary>
    /// 自転車背面カメラ
    /// </summary>
    public class BikeCamera : BikeBaseControl
    {
        public bool UnityFixedUpdate { get { return unityFixedUpdate; } set { unityFixedUpdate = value; } }
        
        public Transform target;
        public float smooth = 0.3f;
        public float distance = 5.0f;
        public float height = 5.0f;

        public float Angle = 20.0f;
        private float yVelocity = 0.0f;
        private float backAngle = 0.0f;

        public Transform cameraRiderView;
        private bool followCamera = true;
        
        [Tooltip("TRUE: FixedUpdate, FALSE: Update")]
        public bool unityFixedUpdate = true;

        //カメラ反動
        private float delta = 0f;
        private float fixedDelta = 0f;
        private float roll = 0f;

        //事故フラグ
        private bool crash = false;

        void Update()
        {
            //Rider視点切替
            // Read per frame in either mode: a key is down for one frame, which may hold no fixed
            // step, or two.
            if (target && Input.GetKeyDown(KeyCode.C))
                followCamera ^= true;

            // Only one of Update and FixedUpdate runs the camera, chosen by unityFixedUpdate, so
            // the view is never moved twice per frame.
            if (unityFixedUpdate)
                return;

            if (target)
            {
                // The yaw is eased with SmoothDampAngle so a wrap from 359 to 0 degrees turns the
                // short way.
                if (followCamera)
                {
                    //カメラ　Y浮動小数点 ＝　スムーズダンプ角度　（変換　Y　オイラー角度　＋　後部の角度 ）　－　Y　速度　－　スムーズ
                    float yAngle = Mathf.SmoothDampAngle(transform.eulerAngles.y, target.eulerAngles.y + backAngle, ref yVelocity, smooth);

                    //位置　＝　ターゲット　位置
                    var position = target.position;
                    // This offset is computed but not used for the final position, which comes
                    // from the line-of-sight ray instead.
                    position += Quaternion.Euler(0, yAngle, 0) * new Vector3(0, 0, -distance);

                    //　変換　オイラー角度　＝　ベクトル3 (角度, Y　角度, -(ロール × 45))
                    transform.eulerAngles = new Vector3(Angle, yAngle, -roll * 45);

                    // The ray points backward and up from above the target; its hit distance pulls
                    // the camera in front of any obstacle, so it never sits behind a wall.
                    Vector3 rayDirection = transform.rotation * -Vector3.forward;
                    //変換　位置　=　ターゲット　位置　＋　ベクトル3 (0, 高さ, 0)　＋　レイ　方向　×　ライン 視線調整　（位置　＋　ベクトル (0, 高さ, 0)は、それ方向）
                    transform.position = target.position + new Vector3(0.0f, height, 0.0f) + rayDirection * AdjustLineOfSight(target.position + new Vector3(0.0f, height, 0.0f), rayDirection);
                }
                else
                {
                    transform.position = cameraRiderView.position;

                    //　＝　クォータニオン　ラープ　（変換　回転, 視線 回転, タイム　デルタタイム ×　10.0f)
                    transform.rotation = Quaternion.Lerp(transform.rotation, cameraRiderView.rotation, Time.deltaTime * 10.0f);
                }
            }
        }

        //  基本 フォーマット　⇒　UnityEngine に記載 // 
        void FixedUpdate()
        {
            if (!unityFixedUpdate)
                return;

            fixedDelta = Time.fixedDeltaTime;

            if (target)
            {
                if (followCamera)
                {
                    //カメラ　Y浮動小数点 ＝　スムーズダンプ角度　（変換　Y　オイラー角度　＋　後部の角度 ）　－　Y　速度　－　スムーズ
                    float yAngle = Mathf.SmoothDampAngle(transform.eulerAngles.y, target.eulerAngles.y + backAngle, ref yVelocity, smooth);

                    //位置　＝　ターゲット　位置
                    var position = target.position;
                    // The fixed-step path keeps the roll at zero, unlike the per-frame path, which
                    // tilts by roll times 45 degrees.
                    position += Quaternion.Euler(0, yAngle, 0) * new Vector3(0, 0, -distance);

                    //　変換　オイラー角度　＝　ベクトル3 (角度, Y　角度, 0)
                    transform.eulerAngles = new Vector3(Angle, yAngle, 0);

                    Vector3 rayDirection = transform.rotation * -Vector3.forward;
                    //変換　位置　=　ターゲット　位置　＋　ベクトル3 (0, 高さ, 0)　＋　レイ　方向　×　ライン 視線調整　（位置　＋　ベクトル (0, 高さ, 0)は、それ方向）
                    transform.position = target.position + new Vector3(0.0f, height, 0.0f) + rayDirection * AdjustLineOfSight(target.position + new Vector3(0.0f, height, 0.0f), rayDirection);
                }
                else
                {
                    transform.position = cameraRiderView.position;

                    //　＝　クォータニオン　ラープ　（変換　回転, 視線 回転, デルタタイム ×　10.0f)
                    transform.rotation = Quaternion.Lerp(transform.rotation, cameraRiderView.rotation, fixedDelta * 10.0f);
                }
            }
        }

        /// <summary>
        /// Returns the hit distance along the ray, or the full follow distance when nothing on the
        /// mask is hit within it; a mask of zero never hits.
        /// </summary>
        private float AdjustLineOfSight(Vector3 target, Vector3 direction)
        {
            RaycastHit hit;
            if (Physics.Raycast(target, direction, out hit, distance, lineOfSightMask.value))
                return hit.distance;
            else return distance;
        }

        public LayerMask lineOfSightMask = 0;

        public override void SteeringControl(float steering)
        {
            if (!crash)
            {
                //カメラ　ローリング = ベクトル　スムーズステップ (ローリング,　ステアリング) 
                roll = Mathf.SmoothStep(roll, steering, 0.2f);
            }
            else
            {
                roll = 0;
            }


        }

        public override void CameraSwitch(bool held, bool down, bool up)
        {
        }
    }
}
