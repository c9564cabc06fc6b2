/*
 * Runs the title screen: it shows the title on load, and when a clear is signaled through the
 * static _gamemode it swaps to the congratulation panel with the found count and fades a white
 * overlay away. Starting a new game fades to black and loads GameScene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

/// シーンの管理用Class
public class Scene : MonoBehaviour
{
    /// タイトル
    public GameObject GameTitle;

    /// クリア
    public GameObject Congratulation;

    /// タイトル再発見数
    public GameObject Find;
    private Text _find;

    public GameObject FindText;


    ///<summary>画面のフェード用にImageを取得</summary>
    public GameObject Fade;
    private Image _fade;

    /// <summary>ゲーム状態</summary>
    public static int _gamemode;

    /// <summary>再発見した数</summary>
    public static int _fCount;

    // ゲーム開始
    private void Awake()
    {
        Cursor.lockState = CursorLockMode.None;
        _fade = Fade.GetComponent<Image>();
        _find = FindText.GetComponent<Text>();

        GameTitle.SetActive(true);
        Congratulation.SetActive(false);
        Find.SetActive(false);
        Fade.SetActive(false);
    }

    // ゲームクリアの処理
    private void Update()
    {
        // Player sets 2 before loading this scene; resetting to 0 makes the clear screen run once.
        if (_gamemode == 2)
        {
            GameTitle.SetActive(false);
            Congratulation.SetActive(true);
            _find.text = _fCount.ToString() + " 個";
            Find.SetActive(true);
            _fade.color = new Color32(255,255,255,255);
            _gamemode = 0;
            StartCoroutine(SceneFadeOut());
        }
    }

    // 新しくゲームを始める
    public void newGameStart()
    {
        // _gamemode 1 marks a start already under way, so repeated calls do not stack fades.
        if (_gamemode != 1)
        {
            _fade.color = new Color32(0,0,0,0);
            StartCoroutine(SceneFadeIn());
        }
    }

    // Fadeを使ったシーンの移動 コルーチン
    private IEnumerator SceneFadeIn()
    {
        _gamemode = 1;
        Fade.SetActive(true);
        // 128 steps of 2/255 alpha bring the overlay to full black before the one-second wait.
        for (int c = 0; c <= 127; c++)
        {
            _fade.color += new Color32(0, 0, 0, 2);
            yield return null;
        }
        yield return new WaitForSeconds(1f);
        SceneManager.LoadScene("GameScene");
    }

    private IEnumerator SceneFadeOut()
    {
        Fade.SetActive(true);
        // The first step sets alpha 127, about half, then it drops by 2 per frame over 64 frames
        // before the overlay is hidden.
        for (int c = 127; c >= 0; c-=2)
        {
            _fade.color = new Color32(255,255,255,(byte)c);
            yield return null;
        }
        Fade.SetActive(false);
    }
}
