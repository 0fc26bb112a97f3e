/*
 * Wires up an agreement panel's child buttons in Awake: agreeing records a flag in PlayerPrefs and
 * loads a saved scene, while the detail button and its cancel child show and hide a detail object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class AgreementUIManager : MonoBehaviour
{
    private Button DisagreeButton;
    private Button AgreeButton;
    private Button DetailButton;

    private GameObject Detail;
    private Button DetailCancelButton;

    private void Awake()
    {
        DisagreeButton = transform.Find("DisagreeButton").GetComponent<Button>();
        DisagreeButton.onClick.AddListener(() =>
        {
            
        });

        AgreeButton = transform.Find("AgreeButton").GetComponent<Button>();
        AgreeButton.onClick.AddListener(() =>
        {
            // Stores 1 under "firstgame"; the scene then loaded is the one named under "last", or
            // "lvl 1" when that key is unset.
            PlayerPrefs.SetInt("firstgame", 1);
            Destroy(gameObject);
             SceneManager.LoadScene(PlayerPrefs.GetString("last", "lvl 1"));
        });

        DetailButton = transform.Find("DetailButton").GetComponent<Button>();
        DetailButton.onClick.AddListener(() =>
        {
            Detail.SetActive(true);
        });

        Detail = transform.Find("Detail").gameObject;
        DetailCancelButton = transform.Find("Detail/Cancel").GetComponent<Button>();
        DetailCancelButton.onClick.AddListener(() =>
        {
            Detail.SetActive(false);
        });
    }
}
