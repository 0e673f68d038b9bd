/*
 * Splits the XZ rectangle between two marker transforms into square cells of cellWidth and maps
 * positions to cell IDs. The cell list and the generated flag are static, so every instance shares
 * one grid, rebuilt by Awake and by the two context-menu actions. Cells are numbered row by row
 * along x, then z, and the last row and column are cut off at the maximum. PositionCellId tries
 * the last matched cell before scanning the list, and the Show methods only draw debug lines.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldRooms : MonoBehaviour
{
    private static List<WorldCell> worldCell = new List<WorldCell>();
    private static bool isGenerate = false;

    public int ShowId;
    /// <summary>
    /// Must be positive, or the generation and drawing loops never advance.
    /// </summary>
    public float cellWidth = 100f;
    public Transform minWorldPosition;
    public Transform maxWorldPosition;
    

    public static WorldRooms instance;

    WorldCell previousCell;

    private void Awake()
    {
        instance = this;
        Init();
    }

    private void Init()
    {
        worldCell = GenerateCell();
    }

    [ContextMenu("ShowOneCell")]
    public void ShowOneCell()
    {
        worldCell = GenerateCell();
        if (ShowId < worldCell.Count)
            ShowCell(worldCell[ShowId]);

    }

    [ContextMenu("ShowAllCell")]
    public void ShowAllCell()
    {
        worldCell = GenerateCell();
        ShowWorldCell();
    }

    /// <summary>
    /// Draws the grid in green for 100 seconds; the loops stop before reaching the maximum edges,
    /// so the top and right borders are drawn after them.
    /// </summary>
    public void ShowWorldCell()
    {
        float x = minWorldPosition.position.x;
        float z = minWorldPosition.position.z;

        while (z < maxWorldPosition.position.z)
        {
            while (x < maxWorldPosition.position.x)
            {
                Debug.DrawLine(new Vector3(x, 0, z), new Vector3(x + cellWidth, 0, z), Color.green, 100f);
                Debug.DrawLine(new Vector3(x, 0, z), new Vector3(x, 0, maxWorldPosition.position.z), Color.green, 100f);
                x += cellWidth;
                if (x > maxWorldPosition.position.x)
                    x = maxWorldPosition.position.x;
            }

            z += cellWidth;
            if (z > maxWorldPosition.position.z)
                z = maxWorldPosition.position.z;
            x = minWorldPosition.position.x;
        }

        Debug.DrawLine(new Vector3(minWorldPosition.position.x, 0, maxWorldPosition.position.z), new Vector3(maxWorldPosition.position.x, 0, maxWorldPosition.position.z), Color.green, 100f);

        Debug.DrawLine(new Vector3(maxWorldPosition.position.x, 0, minWorldPosition.position.z), new Vector3(maxWorldPosition.position.x, 0, maxWorldPosition.position.z), Color.green, 100f);
    }

    /// <summary>
    /// Cell y components hold world z, so each corner is rebuilt as (x, 0, y).
    /// </summary>
    public void ShowCell(WorldCell cell)
    {
        Debug.Log(cell.ToString());
        
        Debug.DrawLine(new Vector3(cell.minPosition.x, 0, cell.minPosition.y), new Vector3(cell.minPosition.x, 0, cell.maxPosition.y), Color.red, 10f);
       
        Debug.DrawLine(new Vector3(cell.minPosition.x, 0, cell.minPosition.y), new Vector3(cell.maxPosition.x, 0, cell.minPosition.y), Color.red, 10f);

        Debug.DrawLine(new Vector3(cell.minPosition.x, 0, cell.maxPosition.y), new Vector3(cell.maxPosition.x, 0, cell.maxPosition.y), Color.red, 10f);

        Debug.DrawLine(new Vector3(cell.maxPosition.x, 0, cell.minPosition.y), new Vector3(cell.maxPosition.x, 0, cell.maxPosition.y), Color.red, 10f);

    }

    /// <summary>
    /// Example: x from 0 to 250 and z from 0 to 250 with width 100 give rows [0,100], [100,200],
    /// [200,250] of three cells each, IDs 0..8, the last cell spanning (200,200)-(250,250).
    /// </summary>
    public List<WorldCell> GenerateCell()
    {
        List<WorldCell> cellList = new List<WorldCell>();
        float x = minWorldPosition.position.x;
        float z = minWorldPosition.position.z;
        int CellID = -1;

        while (z < maxWorldPosition.position.z)
        {
            while (x < maxWorldPosition.position.x)
            {
                CellID++;
                WorldCell worldCell = new WorldCell();
                worldCell.ID = CellID;

                worldCell.minPosition = new Vector2(x, z);
                x += cellWidth;
                // Clamping to the maximum both trims the last cell and ends the inner loop, since
                // x is then no longer below the maximum.
                if (x > maxWorldPosition.position.x)
                    x = maxWorldPosition.position.x;
                worldCell.maxPosition = new Vector2(x, NextCellZ(z));

                cellList.Add(worldCell);
            }

            z = NextCellZ(z);
            x = minWorldPosition.position.x;
        }
        isGenerate = true;

        return cellList;
    }

    /// <summary>
    /// Returns the upper z of the row starting at cellZ, clamped to the maximum, e.g. 200 with
    /// width 100 and max 250 gives 250.
    /// </summary>
    float NextCellZ(float cellZ)
    {
        cellZ += cellWidth;
        if (cellZ > maxWorldPosition.position.z)
            cellZ = maxWorldPosition.position.z;

        return cellZ;
    }

    /// <summary>
    /// Returns -1 when no cell contains the position, including points outside the grid and points
    /// lying exactly on a cell border.
    /// </summary>
    public int PositionCellId(Vector3 objPosition)
    {
        if (!isGenerate)
            Init();

        // The cached cell is checked first, since a moving object usually stays in the same cell
        // between calls.
        if (this.previousCell != null && CheckCell(this.previousCell, objPosition) == true)
        {
            return this.previousCell.ID;
        }

        for (int i = 0; i < worldCell.Count; i++)
        {
            if (CheckCell(worldCell[i], objPosition))
            {
                this.previousCell = worldCell[i];
                return worldCell[i].ID;
            }
        }
        return -1;
    }

    /// <summary>
    /// Strict comparisons exclude the border, so a point at x = 100 lies in neither the cell
    /// [0,100] nor the cell [100,200].
    /// </summary>
    bool CheckCell(WorldCell cell, Vector3 objPosition)
    {
        if (objPosition.x > cell.minPosition.x && objPosition.x < cell.maxPosition.x &&
            objPosition.z > cell.minPosition.y && objPosition.z < cell.maxPosition.y)
        {
            return true;
        }

        return false;
    }
}
/// <summary>
/// minPosition and maxPosition store world x in x and world z in y; ID stays -1 until the cell is
/// numbered.
/// </summary>
public class WorldCell
{
    public Vector2 minPosition;
    public Vector2 maxPosition;
    public int ID = -1;

    public override string ToString()
    {
        return $"Cell {ID}: {minPosition} {maxPosition}";
    }
}
