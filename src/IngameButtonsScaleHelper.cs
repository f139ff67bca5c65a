/*
 * Sets a fixed scale on listed in-game buttons once at start, but only on screens no wider than
 * the configured tablet aspect ratio.
 */
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using UnityEngine;

public class IngameButtonsScaleHelper : MonoBehaviour
{
    [SerializeField] private List<Transform> m_objectsToScale;
    [SerializeField] private Vector3 m_ipadScaleSize = Vector3.one; 

    private float m_currentAspectRatio => ApplicationContainer.Instance.AspectRatio;
    private float m_ipadAspectRatio => ApplicationContainer.Instance.GlobalConst.IPAD_ASPECT_RATIO;
    
    private void Start()
    {
        SetCurrentScaleSize();
    }

    private void SetCurrentScaleSize()
    {
        // Aspect ratios above the threshold leave every object at its authored scale; a ratio
        // equal to the threshold still gets rescaled.
        if (m_currentAspectRatio > m_ipadAspectRatio)
        {
            return;
        }

        foreach (Transform objectToScale in m_objectsToScale)
        {
            objectToScale.localScale = m_ipadScaleSize;
        }
    }
}
