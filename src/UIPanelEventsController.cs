/*
 * Static open and closed events for blocking panels; raising either with no subscribers does
 * nothing.
 */
using System;
using UnityEngine;

public static class UIPanelEventsController
{
    
    public static event Action OnBlockingPanelOpened;
    public static event Action OnBlockingPanelClosed;
    
    
    public static void RaisePanelOpened()
    {
        OnBlockingPanelOpened?.Invoke();
    }

    public static void RaisePanelClosed()
    {
        OnBlockingPanelClosed?.Invoke();
    }
}
