/*
 * Handles purchase results: a failure or a sent payment shows its panel by activating it and
 * setting its child Animator's open flag. A success notifies the sync-tagged object and starts
 * _IE_GetDayToStart. That coroutine posts STATUS get_day_to_start to the configured URL, adds the
 * returned integer to the saved Coin value, and posts the new total with STATUS send_coin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class TestPay : MonoBehaviour
{
    [SerializeField] private string _publicKey;
    [SerializeField] private string _URL;
    [SerializeField] private GameObject _paySuccess;
    [SerializeField] private GameObject _payBought;
    [SerializeField] private GameObject _payFailed;
    
    
    public void _buyResultOK()
    {
        GameObject.FindGameObjectWithTag("sync").SendMessage("_IE_SendPay");
        StartCoroutine(_IE_GetDayToStart());

    }
    public void _buyResultFailed()
    {
        _payFailed.SetActive(true);
        _payFailed.GetComponentInChildren<Animator>().SetBool("open", true);
    }

    public void _paySent()
    {
        _paySuccess.SetActive(true);
        _paySuccess.GetComponentInChildren<Animator>().SetBool("open", true);
    }
    
    [System.Obsolete]
    IEnumerator _IE_GetDayToStart()
    {

        WWWForm _form = new WWWForm();
        _form.AddField("STATUS", "get_day_to_start");
        UnityWebRequest _www = UnityWebRequest.Post(_URL, _form);
        yield return _www.Send();

        if (_www.isNetworkError)
        {
            Debug.Log(_www.error);
        }

        else
        {
            // A reply that is not an integer leaves _tempCoin at 0, so the saved total stays the
            // same but is still sent back.
            int.TryParse(_www.downloadHandler.text, out int _tempCoin);
            PlayerPrefs.SetInt("Coin", PlayerPrefs.GetInt("Coin") + _tempCoin);
            PlayerPrefs.Save();

            Debug.Log(_tempCoin);
            WWWForm _form1 = new WWWForm();

            _form1.AddField("STATUS", "send_coin");
            // The phone field takes the string saved under the key P.
            _form1.AddField("phone", PlayerPrefs.GetString("P"));

            _form1.AddField("coin", PlayerPrefs.GetInt("Coin"));

            UnityWebRequest _www1 = UnityWebRequest.Post(_URL, _form1);

            yield return _www1.Send();
            _www1.Dispose();
        }
        _www.Dispose();

    }
}
