/*
 * Shares an invitation message through the Android share chooser and copies the text of a referral
 * label to the clipboard. ShareText starts the sharing coroutine only while no share is in
 * progress. OnApplicationFocus updates the focus flag, and the coroutine waits on that flag before
 * it allows another share.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SocialShare : MonoBehaviour
{
    /// <summary>
    /// OnApplicationFocus keeps this flag current, and the wait at the end of the sharing coroutine
    /// reads it.
    /// </summary>
    private bool isFocus = false;
    private bool isProcessing = false;
    [SerializeField]
    Text _txtRefferal;
    public void _shareNow() {
        ShareText();
    }

    private void OnApplicationFocus(bool focus)
    {
        isFocus = focus;
    }

    public void _copyRefferalToClipboard() {
        UniClipboard.SetText(_txtRefferal.text);
    }
    private void ShareText()
    {
       
        if (!isProcessing)
        {
            StartCoroutine(ShareTextInAnroid());
        }
    }

    public IEnumerator ShareTextInAnroid()
    {
        
        string _subject = "دوستاتو دعوت کن وسکه بگیر!";
        // The message includes the RefCode stored in PlayerPrefs, or "-" when no code is saved.
        string _msg = "سلام چطوری ؟یه بازی خفن هست که میخوام تو هم بازی کنی،نکته باحالی که راجع به این بازی هست اینه که مسابقات برگزار میکنه و جایزه نقدی هم میده. بزن رو لینک زیر تا بازی رو امتحان کنییادت نره موقع ثبت نام حتما کد دعوت منو("+PlayerPrefs.GetString("RefCode","-")+") وارد کنی تا 13 تا الماس هردوتامون هدیه بگیریم!اگر الماس داشته باشیم هیچوقت نمی بازیم\nhttps://share-game.example";

        isProcessing = true;
        // In the editor no intent is built, so only the focus wait runs.
        if (!Application.isEditor)
        {
            //Create intent for action send
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            //put text and subject extra
            intentObject.Call<AndroidJavaObject>("setType", "text/plain");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), _subject);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), _msg);
            //call createChooser method of activity class
            AndroidJavaObject unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
            // Wraps the send intent in a chooser so the user picks which app to share with.
            AndroidJavaObject chooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share your high score");
            currentActivity.Call("startActivity", chooser);
        }

        // isProcessing stays set until isFocus is true again, for example when the app regains
        // focus after the chooser closes.
        yield return new WaitUntil(() => isFocus);
        isProcessing = false;

    }
   
}
