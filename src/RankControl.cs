/*
 * Loads the rank table once from a JSON resource into a static list shared by every instance. It
 * keeps the active player in a static field that Init sets at each login.
 * ChangeRankCodeByChangeStarsCount moves the player one star up or down and rolls over into the
 * next or previous rank code, bounded by 0 and 47. Show clamps the rank code, turns on one rank
 * image, and fills in the level text, the rank name and the star toggles.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RankControl : MonoBehaviour {
    [System.Serializable]
    class Rank {
        public int code = 0;
        public string level = "";
        public string name = "";
    }
    [System.Serializable]
    class RankInfo {
        public List<Rank> ranksList = new List<Rank>();
    }
    /// <summary>
    /// Static, so the resource is parsed only once no matter how many RankControl instances start.
    /// </summary>
    private static bool isLoadRank = false;
    private static List<Rank> ranksList = new List<Rank>();
    public List<GameObject> rankImageGsList = new List<GameObject>();
    public List<Toggle> starTogglesList = new List<Toggle>();
    private int lastRankImageIndex;
    public Text rankText;
    /// <summary>
    /// Static so that the static star method can reach it. Init must run before that method or Show
    /// is used.
    /// </summary>
    private static LoginControl.Player player;
    void Start() {
        if(!isLoadRank) {
            RankInfo rankInfo = JsonUtility.FromJson<RankInfo>(Resources.Load<TextAsset>("rank").text);
            ranksList = rankInfo.ranksList;
            isLoadRank = true;
        }
        foreach(GameObject rankImageG in rankImageGsList) {
            // Every image starts hidden. Show then turns one on, after first turning off
            // lastRankImageIndex, which starts at 0.
            rankImageG.SetActive(false);
        }
    }
    void Update() {
        
    }
    public static void Init(LoginControl.Player player) {//每次登陆初始化player
        RankControl.player = player;
    }
    public static void ChangeRankCodeByChangeStarsCount(bool isAdd) {//根据星星变化计算排位
        if(isAdd) {
            player.starsCount++;
            // A win from 3 stars makes 4, which becomes rank code plus one with 0 stars. At rank
            // 47, stars stay pinned at 3.
            if(player.starsCount > 3) {
                if(player.rankCode == 47) {
                    player.starsCount = 3;
                }else {
                    player.starsCount = 0;
                    player.rankCode++;
                }
            }
        }else {
            player.starsCount--;
            // A loss from 0 stars drops one rank and refills to 3 stars. At rank 0, stars stay at
            // 0.
            if(player.starsCount < 0) {
                if(player.rankCode == 0) {
                    player.starsCount = 0;
                }else {
                    player.starsCount = 3;
                    player.rankCode--;
                }
            }
        }
    }
    public void Show() {//展示更新后的player的排位
        if(player.rankCode < 0) {
            player.rankCode = 0;
        }else if(player.rankCode > 47) {
            player.rankCode = 47;
        }
        rankImageGsList[lastRankImageIndex].SetActive(false);
        if(player.rankCode <= 17) {
            // Codes 0 to 17 share images three at a time, for example code 7 gives index 2 and
            // code 17 gives index 5. Codes 18 and up use the last image.
            lastRankImageIndex = player.rankCode / 3;
        }else {
            lastRankImageIndex = rankImageGsList.Count - 1;
        }
        var rankImageT = rankImageGsList[lastRankImageIndex].transform;
        Rank rank = null;
        foreach(Rank r in ranksList) {
            if(r.code == player.rankCode) {
                rank = r;
                break;
            }
        }
        // Every code from 0 to 47 must exist in the rank table, or rank stays null and this
        // throws.
        rankImageT.Find("LevelText").GetComponent<Text>().text = rank.level;
        rankImageT.gameObject.SetActive(true);
        rankText.text = rank.name;
        for(int i = 0; i < starTogglesList.Count; i++) {
            // The first starsCount toggles are switched on. For example, 2 stars lights toggles 0
            // and 1.
            if(i < player.starsCount) {
                starTogglesList[i].isOn = true;
            }else {
                starTogglesList[i].isOn = false;
            }
        }
    }
}
