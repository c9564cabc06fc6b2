/*
 * Moves a first-person body and camera through a loop of rooms, and advances or resets a room
 * count depending on which door the player touches. Input messages fill the movement fields that
 * FixedUpdate applies, while Update turns mouse input into camera yaw, pitch and zoom. A door
 * collision starts SceneFade, which pauses both updates through _stopedGame and fades to black.
 * While the screen is black it resets the player, rolls the next Train._anomaly and then fades
 * back in. At room 9 it instead fades to white and loads the clear scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// プレイヤーの動き用クラス
public class Player : MonoBehaviour
{
    /// <summary>プレイヤーの移動速度</summary>
    public float _moveSpeed = 1f;

    /// <summary>X方向の移動入力</summary>
    private float _movementX;

    /// <summary>Y方向の移動入力</summary>
    private float _movementY;

    ///<summary>カメラの取得</summary>
    public GameObject Camera;

    ///<summary>カメラのX軸Y軸回転の感度</summary>
    public Vector2 _cameraSpeed;

    ///<summary> カメラのズーム</summary>
    public float _zoomSpeed;
    private Camera _camera;

    ///<summary>カメラのX軸回転</summary>
    private float _rotationX;

    ///<summary>カメラのY軸回転</summary>
    private float _rotationY;

    ///<summary>カメラのズーム入力</summary>
    private float _zoomZ;

    ///<summary>カメラのビュー値（視野角）</summary>
    private float _view;

    /// <summary>カメラのY軸回転の右左　初期位置を -90にしている</summary>
    private float _side = -90f;

    /// <summary>カメラのY軸回転の上下</summary>
    private float _ver = 15f;

    /// <summary>画面のフェード用にImageを取得</summary>
    public GameObject Fade;
    private Image _fade;

    /// <summary>ゲームを一時停止</summary>
    private bool _stopedGame;

    /// <summary>部屋番号</summary>
    public int _roomNumber;

    /// <summary>部屋番号のパネルの取得</summary>
    public GameObject[] RoomNumber;

    /// <summary>アノマリールームの部屋番号パネルの取得</summary>
    public GameObject[] AnomalyRoomNumber;

    /// <summary>以前の異常室</summary>
    private int _oldAnomaly;

    // ゲーム開始
    private void Awake()
    {
        Application.targetFrameRate = 60;
        _camera = Camera.GetComponent<Camera>();
        Cursor.lockState = CursorLockMode.Locked;
        _fade = Fade.GetComponent<Image>();
        RoomNumberSetUp();
    }

    // プレイヤーの座標
    private void OnMove(InputValue movementValue)
    {
        Vector2 verocity = movementValue.Get<Vector2>();
        _movementX = verocity.x;
        _movementY = verocity.y;
    }

    // プレイヤーの移動
    private void FixedUpdate()
    {
        if (_stopedGame == false)
        {
            // Input is applied every fixed step without deltaTime, so _moveSpeed is a distance per
            // physics step; a full stick at speed 1 moves one unit each step.
            transform.position += transform.forward * (_movementY * _moveSpeed);
            transform.position += transform.right * (_movementX * _moveSpeed);

            Quaternion qua = Camera.transform.rotation;
            // Keeping only the y and w parts of the camera's quaternion leaves its turn about the
            // vertical axis, so the body follows the camera's heading without its pitch.
            qua.x = 0;
            qua.z = 0;
            transform.rotation = qua;
        }
    }

    // カメラの回転
    private void Update()
    {
        if (_stopedGame == false)
        {
            _rotationX = Input.GetAxis("Mouse X");
            _rotationY = Input.GetAxis("Mouse Y");

            // Each axis adds its raw value plus that value times the sensitivity, so the gain is 1
            // + sensitivity; with _cameraSpeed.x 2, a delta of 0.5 turns 1.5 degrees. Pitch has no
            // limit.
            _side += _rotationX + (_rotationX * _cameraSpeed.x);
            _ver += _rotationY + (_rotationY * _cameraSpeed.y);
            _zoomZ = Input.GetAxis("Mouse ScrollWheel");
            // Zoom changes the view by (_zoomSpeed + 1) * 10 degrees per wheel unit; with
            // _zoomSpeed 1 and a scroll of 0.1 the field of view drops by 2.
            _view = _camera.fieldOfView - _zoomZ * ((_zoomSpeed + 1) * 10);
        }
        // These run even while paused, so the reset values SceneFade writes reach the camera
        // during the fade.
        Camera.transform.rotation = Quaternion.Euler(-_ver, _side, 0);
        _camera.fieldOfView = Mathf.Clamp(_view, 20f, 60f);
    }

    // ドアに当たった時
    private void OnCollisionEnter(Collision doors)
    {
        // Collisions are ignored once the count passes 8, so nothing changes it after the ninth
        // correct door.
        if (_roomNumber <= 8)
        {
            // A difference of 0 or less means a normal room, where DoorN is correct; any positive
            // difference is an anomaly, where DoorR is correct. With _saferoom 3, _anomaly 3 gives
            // 0 and 7 gives 4.
            if (doors.gameObject.CompareTag("DoorN") && Train._anomaly - Train._saferoom < 1)
            {
                _roomNumber++;
                StartCoroutine(SceneFade());
            }
            else if (doors.gameObject.CompareTag("DoorR") && Train._anomaly - Train._saferoom > 0)
            {
                _roomNumber++;
                StartCoroutine(SceneFade());
            }
            else if (doors.gameObject.CompareTag("DoorN") || doors.gameObject.CompareTag("DoorR"))
            {
                // Any wrong door restarts the count; objects with other tags do nothing.
                _roomNumber = 0;
                StartCoroutine(SceneFade());
            }
        }
    }

    // シーンのフェード コルーチン
    private IEnumerator SceneFade()
    {
        if (_roomNumber <= 8)
        {
            _stopedGame = true;

            _fade.color = new Color32(0,0,0,0);
            // 85 steps of 3/255 alpha, one per frame, take the overlay from clear to fully opaque.
            for (int c = 0; c < 85; c++)
            {
                _fade.color += new Color32(0,0,0,3);
                yield return null;
            }

            //ここからシーン切り替え中

            transform.position = new Vector3(0, 1, -6);
            _ver = 0;
            _side = 0;
            _view = 60;

            Train._anomaly = Random.Range(0, Train._rndMax);

            // A repeat of the previous anomaly becomes 0, a normal room, so one anomaly never
            // appears twice in a row; repeated normal values are allowed.
            if (_oldAnomaly == Train._anomaly && _oldAnomaly > Train._saferoom)
            {
                Train._anomaly = 0;
            }
            _oldAnomaly = Train._anomaly;

            Camera.transform.rotation = Quaternion.Euler(0, 0, 0);
            transform.rotation = Quaternion.Euler(0, -90, 0);
            // Refreshing after the new anomaly is chosen lets the horror room's own panel appear.
            RoomNumberSetUp();

            for (int c = 0; c < 85; c++)
            {
                _fade.color -= new Color32(0,0,0,3);
                yield return null;
            }
            _stopedGame = false;
        }

        //クリア
        else if (_roomNumber == 9)
        {
            _stopedGame = true;

            _fade.color = new Color32(255,255,255,0);
            for (int c = 0; c < 85; c++)
            {
                _fade.color += new Color32(0,0,0,3);
                yield return null;
            }

            //ここからシーン切り替え中

            transform.position = new Vector3(0, 1, -6);
            // The static mode survives the scene load and tells Scene to show the clear screen.
            Scene._gamemode = 2;
            SceneManager.LoadScene("StartClearScene");
        }
    }

    // 部屋番号の表示
    private void RoomNumberSetUp()
    {
        // Every panel is hidden, then only index _roomNumber is shown; AnomalyRoomNumber must be
        // at least as long as RoomNumber, and a count past the last index shows none.
        for (int c = 0; c < RoomNumber.Length; c++)
        {
            RoomNumber[c].SetActive(false);
            AnomalyRoomNumber[c].SetActive(false);

            if (_roomNumber == c)
            {
                // A difference of exactly 5, Train's horror room case, swaps in the anomaly
                // version of the panel.
                if (Train._anomaly - Train._saferoom != 5)
                {
                    RoomNumber[c].SetActive(true);
                }
                else if (Train._anomaly - Train._saferoom == 5)
                {
                    AnomalyRoomNumber[c].SetActive(true);
                }
            }
        }
    }
}
