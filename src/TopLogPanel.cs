/*
 * A widget whose only added job is showing a level title.
 */
using TMPro;
using UnityEngine;

public class TopLogPanel : BaseWidget
{
    [SerializeField]
    private TextMeshProUGUI levelName;

    public void SetLevelTitle(string levelName)
    {
        this.levelName.text = levelName;
    }
}
