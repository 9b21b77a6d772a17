/*
 * Fills a content container with one target widget per mission. It reuses existing children by
 * position, instantiates the prefab when there are too few and destroys any left over. Each
 * widget's button calls startAction with its own mission.
 */
using System.Collections.Generic;
using Game;
using UnityEngine;
using UnityEngine.Events;

public class StartAgilePanel : BaseWidget
{
    [SerializeField]
    private Transform content;

    [SerializeField]
    private StartAgileTargetWidget startAgileTargetWidget;

    private List< StartAgileTargetWidget> targetWidgets;

    public void Init(List<GameMission> gameMissions, UnityAction<GameMission> startAction)
    {
        if (startAgileTargetWidget == null || gameMissions == null)
            return;

        int index = 0;
        for (; index < gameMissions.Count; index++)
        {
            var gMission = gameMissions[index];

            if (gMission == null) continue;

            StartAgileTargetWidget t = null;

            // Children are matched by index: with 3 children and 5 missions, indexes 3 and 4 get
            // new instances.
            if (index >= content.childCount)
            {
                t = Instantiate(startAgileTargetWidget);
                t.transform.localScale = content.lossyScale;
            }
            else
            {
                t = content.GetChild(index).GetComponent<StartAgileTargetWidget>();
            }

            if (t == null) continue;

            t.Init(gMission, () => { startAction?.Invoke(gMission); });
            t.transform.SetParent(content);
        }

        // Destroy takes effect at the end of the frame, so childCount stays fixed while this loop
        // walks the surplus children.
        while (index < content.childCount)
        {
            Destroy(content.GetChild(index).gameObject);
            index++;
        }
    }
}
