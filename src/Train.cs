/*
 * Builds each room's anomaly every frame from the static _anomaly that Player rolls. The value
 * minus _normalroom picks a case: 1 to 12 each change the doors, strap, lighting, player scale or
 * signs, and anything else gives the plain room. Each frame the shared scenery is first put back
 * to its defaults, then the case applies its change and marks that anomaly found, and the sum of
 * marks goes into Scene._fCount. Door and flash coroutines animate across frames, each guarded by
 * a flag so only one copy runs.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// 列車用Class
public class Train : MonoBehaviour
{
    /// <summary>異常部屋</summary>
    public static int _anomaly;

    /// <summary>ランダム最大値</summary>
    public static int _rndMax;

    /// <summary>安全部屋の数</summary>
    public static int _saferoom;

    // <summary>ゲーム開始時の部屋の数　次がアノマリー確定</summary>
    public int _normalroom;

    /// <summary>右のドア</summary>
    public GameObject[] RightDoor;

    /// <summary>右のドアのコルーチンの多重駆動を防ぐ</summary>
    private bool _rightMoveStop;

    /// <summary>左のドア</summary>
    public GameObject[] LeftDoor;

    /// <summary>左のドアのコルーチンの多重駆動を防ぐ</summary>
    private bool _leftMoveStop;

    /// <summary>吊革</summary>
    public GameObject Strap;

    /// <summary>ホラー部屋の明るさ用</summary>
    public GameObject Black;
    private Image _flash;

    /// <summary>ホラー部屋の明るさのコルーチンの多重駆動を防ぐ</summary>
    private bool _flashStop;

    /// <summary>帰ってこないときの文章</summary>
    public GameObject ReturnText;

    /// <summary>プレイヤーのscaleを取得</summary>
    public GameObject Player;

    /// <summary>注意看板1　誘導看板の取得</summary>
    public GameObject Guide1;

    /// <summary>注意看板2　誘導看板の取得</summary>
    public GameObject Guide2;

    /// <summary>広告</summary>
    public GameObject Advertisement1;

    /// <summary>吊革の煙(床から)</summary>
    public GameObject Smoke1;

    /// <summary>吊革の煙(吊革のみ)</summary>
    public GameObject Smoke2;

    /// <summary>吊革の煙(ノーマルのみ)</summary>
    public GameObject Smoke3;

    /// <summary>目玉の長椅子の広告1</summary>
    public GameObject Detective1;

    /// <summary>目玉の長椅子の広告2(左目)</summary>
    public GameObject Detective2;

    /// <summary>目玉の長椅子の広告3(右目)</summary>
    public GameObject Detective3;

    /// <summary>プレイヤーの再発見状況</summary>
    public int[] _findCount = new int[12];

    // 起動時にランダムのMAX値を設定
    private void Awake()
    {
        // Player rolls Random.Range(0, _rndMax), giving 0 to _normalroom + 12; with _normalroom 3,
        // values 0 to 3 are normal rooms and 4 to 15 map one to one onto cases 1 to 12.
        _rndMax = _normalroom + 13;
        // Player tests against the static _saferoom, so it must equal _normalroom for both classes
        // to agree on which rooms are anomalies.
        _saferoom = _normalroom;
        _anomaly = 0;
        _flash = Black.GetComponent<Image>();
    }

    // ゲームスタート時は異常なしにする
    private void OnEnable()
    {
        // Starting at 0 gives a normal first room whenever _normalroom is not negative.
        _anomaly = 0;
    }

    // アノマリールーム達
    private void Update()
    {
        // Every case runs each frame, so any change it makes must come after AdvertisementSetUp
        // and DoorSetUp, or those defaults would undo it.
        switch (_anomaly- _normalroom)
        {
            //ドアが動き続ける
            case 1:
                // This case skips DoorSetUp, which would snap the doors closed every frame and
                // stop the animation.
                Strap.SetActive(true);
                //ホラー部屋の明るさ1
                _flash.color = new Color(0,0,0,1);
                ReturnText.SetActive(false);
                Player.transform.localScale = Vector3.one;
                AdvertisementSetUp();
                if (_rightMoveStop == false)
                {
                    // A finished run clears its flag, so the next Update starts another and the
                    // doors keep moving while this room lasts.
                    StartCoroutine(RightDoorMove());
                }
                if (_leftMoveStop == false)
                {
                    StartCoroutine(LeftDoorMove());
                }
                // Each case writes 1 into its own slot, so seeing a room again adds nothing; the
                // sum counts distinct anomalies found by this Train.
                _findCount[0] = 1;
                break;

            //ドアに入れない
            case 2:
                // Hiding the strap is this case's only difference from the plain room.
                DoorSetUp();
                //ホラー部屋の明るさ1
                _flash.color = new Color(0, 0, 0, 1);
                Strap.SetActive(false);
                ReturnText.SetActive(false);
                Player.transform.localScale = Vector3.one;
                AdvertisementSetUp();
                _findCount[1] = 1;
                break;

            //点滅
            case 3:
                // The overlay colour is left to the Flash coroutine here instead of being set.
                DoorSetUp();
                Strap.SetActive(true);
                ReturnText.SetActive(false);
                Player.transform.localScale = Vector3.one;
                AdvertisementSetUp();
                if (_flashStop == false)
                {
                    StartCoroutine(Flash());
                }
                _findCount[2] = 1;
                break;

            //帰ってこない
            case 4:
                DoorSetUp();
                Strap.SetActive(true);
                //ホラー部屋の明るさ1
                _flash.color = new Color(0, 0, 0, 1);
                ReturnText.SetActive(true);
                Player.transform.localScale = Vector3.one;
                AdvertisementSetUp();
                _findCount[3] = 1;
                break;

            //ホラー部屋
            case 5:
                DoorSetUp();
                Strap.SetActive(true);
                //ホラー部屋の明るさ1
                _flash.color = new Color(0, 0, 0, 1);
                ReturnText.SetActive(false);
                Player.transform.localScale = Vector3.one;
                AdvertisementSetUp();
                _findCount[4] = 1;
                break;
            
            //プレイヤー縮小
            case 6:
                DoorSetUp();
                Strap.SetActive(true);
                //ホラー部屋の明るさ1
                _flash.color = new Color(0, 0, 0, 1);
                ReturnText.SetActive(false);
                // Only Y scale changes, halving the player's height; case 7 uses 1.5 instead.
                Player.transform.localScale = new Vector3(1,0.5f,1);
                AdvertisementSetUp();
                _findCount[5] = 1;
                break;

            //プレイヤー拡大
            case 7:
                DoorSetUp();
                Strap.SetActive(true);
                //ホラー部屋の明るさ1
                _flash.color = new Color(0, 0, 0, 1);
                ReturnText.SetActive(false);
                Player.transform.localScale = new Vector3(1, 1.5f, 1);
                AdvertisementSetUp();
                _findCount[6] = 1;
                break;

            //誘導看板と看板が違う
            case 8:
                DoorSetUp();
                Strap.SetActive(true);
                //ホラー部屋の明るさ1
                _flash.color = new Color(0, 0, 0, 1);
                ReturnText.SetActive(false);
                Player.transform.localScale = Vector3.one;
                AdvertisementSetUp();
                Guide1.SetActive(false);
                Guide2.SetActive(true);
                _findCount[7] = 1;
                break;

            //煙の色 床から吊革まで
            case 9:
                DoorSetUp();
                Strap.SetActive(true);
                //ホラー部屋の明るさ1
                _flash.color = new Color(0, 0, 0, 1);
                ReturnText.SetActive(false);
                Player.transform.localScale = Vector3.one;
                AdvertisementSetUp();
                Smoke1.SetActive(false);
                Smoke2.SetActive(true);
                _findCount[8] = 1;
                break;

            //広告の名探偵が両目
            case 10:
                DoorSetUp();
                Strap.SetActive(true);
                //ホラー部屋の明るさ1
                _flash.color = new Color(0, 0, 0, 1);
                ReturnText.SetActive(false);
                Player.transform.localScale = Vector3.one;
                AdvertisementSetUp();
                Detective1.SetActive(false);
                Detective2.SetActive(true);
                Detective3.SetActive(false);
                _findCount[9] = 1;
                break;

            //広告の名探偵が右目
            case 11:
                DoorSetUp();
                Strap.SetActive(true);
                //ホラー部屋の明るさ1
                _flash.color = new Color(0, 0, 0, 1);
                ReturnText.SetActive(false);
                Player.transform.localScale = Vector3.one;
                AdvertisementSetUp();
                Detective1.SetActive(false);
                Detective2.SetActive(false);
                Detective3.SetActive(true);
                _findCount[10] = 1;
                break;

            //看板と誘導看板をなくす & 普通が煙だけ
            case 12:
                DoorSetUp();
                Strap.SetActive(true);
                //ホラー部屋の明るさ1
                _flash.color = new Color(0, 0, 0, 1);
                ReturnText.SetActive(false);
                Player.transform.localScale = Vector3.one;
                AdvertisementSetUp();
                Guide1.SetActive(false);
                Advertisement1.SetActive(false);
                Smoke1.SetActive(false);
                Detective1.SetActive(false);
                // Beyond hiding four default objects, this case shows Smoke3, which the defaults
                // hide.
                Smoke3.SetActive(true);
                _findCount[11] = 1;
                break;
                
            // Differences of zero or below, the normal rooms, land here and get only the defaults.
            default:
                DoorSetUp();
                Strap.SetActive(true);
                //ホラー部屋の明るさ1
                _flash.color = new Color(0, 0, 0, 1);
                ReturnText.SetActive(false);
                Player.transform.localScale = Vector3.one;
                AdvertisementSetUp();
                break;
        }
        // The static copy lets the title scene still show the count after GameScene is unloaded.
        Scene._fCount = _findCount.Sum();
    }

    // ドアの位置をデフォルトに戻す用
    private void DoorSetUp()
    {
        // Both right panes start at one point and both left panes at its mirror in x, all at z 5;
        // the door coroutines slide each pair apart along z from here.
        RightDoor[0].transform.position = new Vector3(0.001f, 1.85f, 5f);
        RightDoor[1].transform.position = new Vector3(0.001f, 1.85f, 5f);
        LeftDoor[0].transform.position = new Vector3(-0.001f, 1.85f, 5f);
        LeftDoor[1].transform.position = new Vector3(-0.001f, 1.85f, 5f);
    }

    // 誘導看板と看板をデフォルトに戻す用
    private void AdvertisementSetUp()
    {
        Guide1.SetActive(true);
        Guide2.SetActive(false);
        Advertisement1.SetActive(true);
        Smoke1.SetActive(true);
        Smoke2.SetActive(false);
        Smoke3.SetActive(false);
        Detective1.SetActive(true);
        Detective2.SetActive(false);
        Detective3.SetActive(false);
    }

    // 右のドアを開閉 コルーチン
    private IEnumerator RightDoorMove()
    {
        // Set before the first yield so Update cannot start a second copy on the next frame.
        _rightMoveStop = true;

        //右ドアの移動
        for (int c = 0; c < 100; c++)
        {
            // The panes move opposite ways by 0.01 per frame, 1 unit each over 100 frames, and the
            // second loop returns them by the same amount.
            RightDoor[0].transform.position -= new Vector3(0, 0, 0.01f);
            RightDoor[1].transform.position += new Vector3(0, 0, 0.01f);
            yield return null;
        }

        //右ドアの移動戻し
        for (int c = 0; c < 100; c++)
        {
            RightDoor[0].transform.position += new Vector3(0, 0, 0.01f);
            RightDoor[1].transform.position -= new Vector3(0, 0, 0.01f);
            yield return null;
        }
        _rightMoveStop = false;
    }

    //左のドアを開閉　コルーチン
    private IEnumerator LeftDoorMove()
    {
        _leftMoveStop = true;

        //左ドアの移動
        for (int c = 0; c < 100; c++)
        {
            LeftDoor[0].transform.position -= new Vector3(0, 0, 0.01f);
            LeftDoor[1].transform.position += new Vector3(0, 0, 0.01f);
            yield return null;
        }

        //左ドアの移動戻し
        for (int c = 0; c < 100; c++)
        {
            LeftDoor[0].transform.position += new Vector3(0, 0, 0.01f);
            LeftDoor[1].transform.position -= new Vector3(0, 0, 0.01f);
            yield return null;
        }
        _leftMoveStop = false;
    }

    //ホラー部屋の明るさの点滅　コルーチン
    private IEnumerator Flash()
    {
        _flashStop = true;
        // The int overload excludes the upper bound, giving 1 to 3 flashes of 0.1 s white then 0.1
        // s black.
        int flashCount = Random.Range(1, 4);

        for (int c = 0; c < flashCount; c++)
        {
            _flash.color = new Color(1, 1, 1, 1);
            yield return new WaitForSeconds(0.1f);

            _flash.color = new Color(0, 0, 0, 1);
            yield return new WaitForSeconds(0.1f);
        }

        // A random 1 to 3 second pause follows before the flag clears and Update can start the
        // next burst.
        yield return new WaitForSeconds(Random.Range(1f, 3f));

        _flashStop = false;
    }
}
