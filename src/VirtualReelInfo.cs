using UnityEngine;
using System.Collections.Generic;

public class VirtualReelInfo 
{
    private int m_totalReels;

    // Dictionary of field num and matching type
    // <index, Abbrevation for the element of the reel matched - ->
    // Dim, Sil, Gol, Bel, Gui, Blu, Wil, Bar, Sca, Bon
    private Dictionary<int, string>[] m_reelStops;

    public VirtualReelInfo()
    {

    }

    /// <summary>
    /// Creates one empty dictionary per reel, indexed by reel number. Calling it again discards
    /// earlier stops.
    /// </summary>
    public void InitVirtualReelInfo(int totalReels)
    {
        m_totalReels = totalReels;
        m_reelStops = new Dictionary<int, string>[m_totalReels];
        for (int i = 0; i < m_totalReels; ++i)
        {
            m_reelStops[i] = new Dictionary<int, string>();        
        }
    }

    /// <summary>
    /// Returns the stored array itself, so edits by callers change the stops kept here. It is null
    /// until InitVirtualReelInfo runs.
    /// </summary>
    public Dictionary<int, string>[] ReelsStopArray
    {
        get
        {
            return m_reelStops;
        }
    }
}
