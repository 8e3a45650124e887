/*
 * Each frame, hides every listed particle object while any listed dialog is active, and shows them
 * again once none is, so that effects do not draw over open dialogs.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleController : MonoBehaviour
{
    [SerializeField] List<GameObject> dialogObjectList = new List<GameObject>();
    [SerializeField] List<GameObject> particleObjectList = new List<GameObject>();

    private void Update()
    {
        if (dialogObjectList == null || particleObjectList == null)
        {
            return;
        }

        // Stays true, which means the particles are shown, when the dialog list is empty or holds
        // only inactive or null entries.
        bool activeCheck = true;

        for (int index = 0; index < dialogObjectList.Count; index++)
        {
            if(dialogObjectList[index] != null)
            {
                // activeSelf reads the dialog's own flag, so a dialog under an inactive parent
                // still counts as open.
                if (dialogObjectList[index].activeSelf)
                {
                    activeCheck = false;
                    break;
                }
            }
        }

        for (int index = 0; index < particleObjectList.Count; index++)
        {
            if(particleObjectList[index] != null)
            {
                // SetActive is called only when the state differs, so it is not called on every
                // frame.
                if (particleObjectList[index].activeSelf != activeCheck)
                {
                    particleObjectList[index].SetActive(activeCheck);
                }
            }
        }
    }

    public void AddDialog(GameObject go)
    {
        // Appends without checking for duplicates or null; Update skips null entries.
        dialogObjectList.Add(go);
    }

    public void AddParticle(GameObject go)
    {
        particleObjectList.Add(go);
    }
}
