/*
 * Holds the playable rectangle of the current battle map, centred on the origin in the x/z plane,
 * and derives spawn points, facing angles and bounds checks from it. Init reads the map's table
 * row and must run before any other member, since every value comes from that row.
 */
using UnityEngine;
using JiniUtilities;
using GlobalDefines;
using CYVATIX.TBL;

/// <summary>
/// 전투하는 공간(맵)의 제한된 범위
/// </summary>
public class Terrain : NativeSingleton<Terrain>
{
    #region Fields
    private CYVATIX.TBL.Table_Map.Data.Values _tableInfo;

    #endregion

    #region Properties

    public CYVATIX.TBL.Table_Map.Data.Values TableInfo
    {
        get
        {
            return _tableInfo;
        }
    }



    public float Left { get; private set; }

    public float Top { get; private set; }

    public float Right { get; private set; }

    public float Bottom { get; private set; }

    #endregion

    #region Methods

    public void Init(int mapKey)
    {
        _tableInfo = CYVATIX.TBL.Table_Map.Data.GetItem(mapKey);

        // Top is the negative z edge and Bottom the positive one. A 20 by 10 map gives Left -10,
        // Right 10, Top -5 and Bottom 5.
        Left = -(_tableInfo._width / 2f);
        Top = -(_tableInfo._height / 2f);
        Right = _tableInfo._width / 2f;
        Bottom = _tableInfo._height / 2f;
    }

    public Vector3 GetIgrasStartPosition(ePlayerType playerType)
    {
        switch (playerType)
        {
            case ePlayerType._1:
                // The two Igras starts lie on the x axis, half the table gap either side of the
                // origin. A gap of 6 puts them at x = -3 and x = 3.
                return new Vector3((-_tableInfo._characterGap / 2f), 0f, 0f);
            case ePlayerType._2:
                return new Vector3((_tableInfo._characterGap / 2f), 0f, 0f);
            default:
                return new Vector3(0f, 0f);
        }
    }

    public Vector3 GetSummonerPosition(ePlayerType playerType)
    {
        switch (playerType)
        {
            case ePlayerType._1:
                // Summoners sit one unit outside the left or right edge, on opposite z edges. On
                // the 20 by 10 map, player 1 is at (-11, 0, 5) and player 2 is at (11, 0, -5).
                return new Vector3((Left - 1f), 0, Bottom);
            case ePlayerType._2:
                return new Vector3((Right + 1f), 0, Top);
            default:
                return new Vector3(0f, 0f);
        }
    }

    public Vector3 GetDirection(Vector3 own, Vector3 target)
    {
        // Atan2 of the x offset over the z offset gives the yaw from +z toward +x, so a target
        // straight along +x yields 90 degrees.
        var offset = new Vector2(target.z - own.z, target.x - own.x);
        var yaw = Mathf.Atan2(offset.y, offset.x) * Mathf.Rad2Deg;

        return new Vector3(0, yaw, 0);
    }

    /// <summary>
    /// 맵의 범위안에 있는 좌표인가?
    /// </summary>
    public bool IsInBounds(Vector3 position)
    {
        if (position.x < Left ||
            position.z < Top ||
            position.x > Right ||
            position.z > Bottom)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 발동체 사라지는 임계점
    /// </summary>
    public bool IsInProjectileBounds(Vector3 position)
    {
        // Projectiles get a margin of 10 units past each edge before they count as out of range.
        // Points exactly on a limit still count as inside.
        if (position.x < (Left - 10f) ||
            position.z < (Top - 10f) ||
            position.x > (Right + 10f) ||
            position.z > (Bottom + 10f))
        {
            return false;
        }
        return true;
    }
    #endregion
}
