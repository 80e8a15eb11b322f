/*
 * Draws the door as a grid of Vectrosity point lines, one VectorLine per section, on a world-space
 * canvas parented to the door. Lines come from a static pool shared by all instances; Awake fills
 * it with 60 and StartSection adds more when it is empty. StartDoor must run first to size the
 * grid and fetch the material. StartSection then assigns a cleared line per cell, makeDot and
 * removeDot edit its points, and refresh redraws them. RemoveAllSections returns the lines and
 * clears CakePartManager.currentManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Vectrosity;

//Clase de dibujado de lineas
public class DoorGraphics : MonoBehaviour //Aqui estan los sistemas de dibujado vectorial de puntitos que contienen la forma de la puerta
{
    public Texture fullGraph;
    private VectorLine[,] sections;
    static Stack<VectorLine> pool = new Stack<VectorLine>();
    public Material doorMaterial;
    List<Color32>[,] myColors;
    private void Awake()
    {
        VectorLine.canvas.renderMode = RenderMode.WorldSpace;
        VectorLine.canvas.gameObject.layer = 13;
        VectorLine.canvas.sortingOrder = 0;
        SetParent(transform);
        int i = 60;
        while (i-->0) 
        {
            var line = new VectorLine("Dots", new List<Vector2>(), fullGraph, 71, LineType.Points);
            line.Draw();
            pool.Push(line);
        }
    }
    public void SetParent(Transform parent)
    {
        VectorLine.canvas.transform.SetParent(parent, true);
        VectorLine.canvas.transform.localPosition = default(Vector2);
    }
    private void Update()
    {
        if (doorMaterial!=null)
        {
            // Each frame, the canvas's world x, negated, is fed to the material's _moveOffset.
            doorMaterial.SetFloat("_moveOffset", -VectorLine.canvas.transform.position.x);
        }
    }
    public void makeDot(int x, int y, Vector2 pos)
    {
        sections[x,y].points2.Add(pos);
    }
    public void SetColors(int x, int y, List<Color32> cols)
    {
    }
    public void refresh(int x, int y)
    {
        sections[x, y].Draw();
    }
    public void removeDot(int x, int y, Vector2 pos)
    {
        // Removes only the first matching point; nothing happens if it is absent, and the change
        // shows only after refresh.
        int m = sections[x, y].points2.IndexOf(pos);
        if (m > -1)
        {

            sections[x, y].points2.RemoveAt(m);
        }        
    }

    internal void StartDoor(Transform transform, PartSection[,] allParts)
    {
        SetParent(transform);
        sections = new VectorLine[allParts.GetLength(0), allParts.GetLength(1)];
        // Needs Door.inst set, so this must run after a door has spawned.
        doorMaterial = Door.inst.cakeCam.GetComponentInChildren<Renderer>().material;
    }
    public void StartSection(int x, int y, Vector2 position)
    {
        if (pool.Count == 0)
        {
            var line = new VectorLine("Dots", new List<Vector2>(), fullGraph, 71, LineType.Points);
            line.Draw();
            pool.Push(line);
        }
        VectorLine line2 =  pool.Pop();
        // Fresh point list so a reused line keeps no earlier dots.
        line2.points2 = new List<Vector2>();
        line2.drawEnd = 60;
        sections[x, y] = line2;
        line2.Draw();
        line2.rectTransform.localPosition = position;
    }
    public void RemoveSection(int x, int y)
    {
        if (pool == null) pool = new Stack<VectorLine>();
        pool.Push(sections[x, y]);
        if (sections[x, y] != null)
        {
            // Clearing and drawing before nulling blanks the line on screen before reuse.
            sections[x, y].points2 = new List<Vector2>();
            sections[x, y].Draw();
            sections[x, y] = null;
        }
    }

    void OnDestroy()
    {
        // Swaps the static pool for an empty one, so pooled lines are not carried over.
        pool = new Stack<VectorLine>();
    }

    internal void RemoveAllSections()
    {
        if (sections == null) return;
        int i = sections.GetLength(0);
        while (i-->0)
        {
            int j = sections.GetLength(1);
            while (j-->0)
            {
                if (sections[i,j] != null)
                {
                    RemoveSection(i, j);
                }
            }
        }

        CakePartManager.currentManager = null;
    }
}
