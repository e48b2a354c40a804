using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;

public class SaveLoad : MonoBehaviour
{
    [SerializeField] private GameObject _panelERR;
    [System.Obsolete]
    void Start()
    {
        // The prefab is looked up in the Resources folders. If it is missing, the error panel is shown.
        string _myPath = "Temps/eee";
        if(Resources.Load(_myPath, typeof(GameObject)) != null)
        {
            Instantiate(Resources.Load(_myPath, typeof(GameObject)), transform.position, transform.rotation);
        }
        else
        {
            _panelERR.SetActive(true);
        }
    }
    void Update()
    {
        // Escape returns to scene 0.
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            _sceneChange(0);
        }
    }
    public void _sceneChange(int _index)
    {
        SceneManager.LoadScene(_index);
    }
}
