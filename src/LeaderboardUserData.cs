/*
 * One leaderboard row: SetData writes the name, score and rank texts and keeps the Facebook id.
 * WaitAndGetPicture downloads the large profile picture for an id and shows it as a sprite in
 * userPhoto.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Facebook;
using System.Collections.Generic;

public class LeaderboardUserData : MonoBehaviour
{
    public int              userNumber;
    public Image            userPhoto;
    public Text             userName;
    public Text             score;
    public Text             rank;
    public string           fbUserId;

    
    
    public void SetData(string fbId, string userName, string userScore, long rank)
    {
        fbUserId = fbId;
        this.userName.text = userName;
        score.text = userScore;
        // Concatenating with an empty string converts the long rank to text.
        this.rank.text = rank + "";
    }



    IEnumerator WaitAndGetPicture(string fbId)
    {
            
            string urlText = "http://graph.facebook.com/" + fbId + "/picture?type=large&redirect=true";
            WWW url = new WWW(urlText);
            print(url.url);
            yield return url;
            // The sprite covers the whole downloaded texture, with its pivot at the centre.
            Sprite sp = Sprite.Create(url.texture, new Rect(0, 0, url.texture.width, url.texture.height), new Vector2(0.5f, 0.5f));
            userPhoto.sprite = sp;
    }
}
