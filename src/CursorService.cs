/*
 * Swaps the software cursor texture as the left mouse button is pressed and released. On Start it
 * picks the first configured entry whose Type matches the chosen cursor type and shows its normal
 * texture. After that, each Update frame switches between that entry's normal and down textures.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CursorService : MonoBehaviour
{
    [SerializeField] private CursorType m_currentCursor;
    [SerializeField] private List<CursorData> m_cursorData;
    
    private CursorData m_currentCursorData;

    private void Start()
    {
        InitCursorData();

        SetCursor(CursorState.Normal);
    }
    void InitCursorData()
    {
        // List.Find returns the first match, so only the first of any duplicate entries for a type
        // is used, and null when no entry matches.
        m_currentCursorData = m_cursorData.Find(data => data.Type == m_currentCursor);
    }

    private void Update()
    {
        // The press is checked first and returns early, so a press and release in the same frame
        // leave the down texture showing until the next release.
        if (Input.GetMouseButtonDown(0))
        {
            SetCursor(CursorState.Down);
            return;
        }

        if (Input.GetMouseButtonUp(0))
        {
            SetCursor(CursorState.Normal);
            return;
        }
    }

    private void SetCursor(CursorState state)
    {
        switch (state)
        {
            case CursorState.Normal:
                // ForceSoftware makes the engine draw the cursor texture itself, and both states
                // share one hotspot.
                Cursor.SetCursor(m_currentCursorData.NormalCursor, m_currentCursorData.HotSpot, CursorMode.ForceSoftware);
                return;
            case CursorState.Down:
                Cursor.SetCursor(m_currentCursorData.DownCursor, m_currentCursorData.HotSpot, CursorMode.ForceSoftware);
                return;
        }
    }

    [Serializable]
    internal class CursorData
    {
        public CursorType Type;
        public Texture2D NormalCursor;
        public Texture2D DownCursor;
        public Vector2 HotSpot;
    }

    enum CursorState
    {
        Normal,
        Down
    }

    internal enum CursorType
    {
        MainCursor
    }
}
