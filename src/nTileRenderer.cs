/*
 * Builds and draws tile meshes grouped into texture stacks. CalculateTile turns a tile's edge
 * value into a sheet cell and a stack. It appends a quad of vertices, colours, UVs and per-quad
 * UV2 to that stack's lists, plus overlay quads on neighbouring tiles in low detail mode. Draw
 * turns each non-empty stack into triangles and a dynamic Mesh and draws it immediately, and Reset
 * clears the lists before the next rebuild. Most virtual members are hooks that do nothing or
 * return neutral values.
 */
using UnityEngine;

public class nTileRenderer
{
  protected Image[] images;
  protected BetterList<Vector3>[] terrainVerts;
  protected BetterList<Color32>[] terrainColors;
  protected BetterList<Vector2>[] terrainUVs;
  protected BetterList<Vector2>[] terrainUV2s;
  protected BetterList<int>[] terrainTriangles;
  protected Mesh[] meshes;
  protected int tileSize;
  protected int width;
  protected int height;
  protected int tileIndexOffset;
  protected EdgeWorld world;
  protected ushort[,] data;
  protected bool[,] overlay;
  public Color32 color;
  private Material darkness;
  protected EdgeMap map;
  private Color lastColor;
  protected System.Random random;
  /// <summary>
  /// Scratch buffer shared by every CalculateTile call across all instances and overwritten on each
  /// call.
  /// </summary>
  private static Point[] neigh = new Point[4];
  /// <summary>
  /// One UV rectangle for each cell of a 7 by 4 grid of 32-pixel cells on a 224 by 128 atlas.
  /// </summary>
  private static Vector2[] tileUV_Position = new Vector2[28];
  private static Vector2[] tileUV_Size = new Vector2[28];
  /// <summary>
  /// Cell indices drawn as overlays on the neighbours at x-1, y-1, x+1 and y+1, in that order.
  /// </summary>
  private static int[] sideIndex = new int[4]{ 27, 6, 13, 20 };

  public nTileRenderer(EdgeMap map, string spriteSheet, int tileSize, EdgeWorld world, ushort[,] data, int width, int height)
  {
    this.random = new System.Random();
    this.color = Color.white;
    this.lastColor = Color.white;
    this.map = map;
    this.data = data;
    this.overlay = new bool[height, width];
    this.tileSize = tileSize;
    this.width = width;
    this.height = height;
    this.world = world;
    for (int index = 0; index < nTileRenderer.tileUV_Position.Length; ++index)
    {
      // For example, index 9 gives 288 % 224 = 64 for left and floor(288/224) × 32 = 32 for top,
      // which is UV (0.2857, 0.25) with a cell size of 1/7 by 1/4.
      float cellLeft = Mathf.Floor(index * 32f) % 224f;
      float cellTop = Mathf.Floor(index * 32f / 224f) * 32f;
      float fudge = 0.0f;
      // The fudge moves each rectangle inward on all sides; it is read only once a game instance
      // exists.
      if (EGame.i != null)
        fudge = gc.system.tileFudge;
      float cellU = cellLeft / 224f + fudge;
      float cellV = cellTop / 128f + fudge;
      float uSize = 0.14285715f - fudge * 2f;
      float vSize = 0.25f - fudge * 2f;
      nTileRenderer.tileUV_Position[index] = new Vector2(cellU, cellV);
      nTileRenderer.tileUV_Size[index] = new Vector2(uSize, vSize);
    }
  }

  public virtual void updateTile(int x, int y)
  {
  }

  public virtual void updateEdge(int x, int y)
  {
  }

  public virtual bool SkipTile(int x, int y)
  {
    return false;
  }

  public virtual int GetEdge(int x, int y)
  {
    return 0;
  }

  public virtual bool NeedOverlay(int x, int y)
  {
    return false;
  }

  public virtual bool DrawOverlay(int x, int y, int nx, int ny)
  {
    return false;
  }

  public virtual float GetFudgeValue()
  {
    return -1f;
  }

  public virtual bool allowBiomeColor(int x, int y)
  {
    return true;
  }

  public virtual void onStackDrawTile(int x, int y)
  {
  }

  public virtual float getTileAlpha(int x, int y)
  {
    return 1f;
  }

  /// <summary>
  /// Clears vertices, colours and both UV lists for each stack. Triangles are rebuilt from scratch
  /// in Draw.
  /// </summary>
  public void Reset(bool isForeOrBack)
  {
    for (int index = 0; index < this.images.Length; ++index)
    {
      this.terrainVerts[index].Clear();
      this.terrainColors[index].Clear();
      this.terrainUVs[index].Clear();
      this.terrainUV2s[index].Clear();
    }
  }

  public bool CalculateTile(int x, int y, bool isForeOrBack)
  {
    if (this.SkipTile(x, y))
      return false;
    // Cells per sheet come from the first image. A 224 by 128 sheet with 32-pixel tiles gives 7 ×
    // 4 = 28.
    int cellsPerImage = this.images[0].width / this.tileSize * (this.images[0].height / this.tileSize);
    if (cellsPerImage == 0)
      return false;
    int edge = this.GetEdge(x, y);
    // For example, edge 31 with 28 cells gives cell 3 and stack 1 minus tileIndexOffset. Cell 0
    // counts as empty: only the OnDrawTile hook runs and no quad is added.
    int cell = edge % cellsPerImage;
    if (cell == 0)
    {
      this.OnDrawTile((ushort) cell, (ushort) 0, (ushort) x, (ushort) y);
      return false;
    }
    int stack = edge / cellsPerImage - this.tileIndexOffset;
    // Edge values that map outside the allocated stacks are dropped without drawing.
    if (stack >= this.terrainVerts.Length || stack < 0)
      return false;
    this.OnDrawTile((ushort) cell, (ushort) stack, (ushort) x, (ushort) y);
    // cell - 1 is passed because UV index 0 holds the first drawable cell.
    this.drawTile(x, y, stack, cell - 1);
    this.onStackDrawTile(x, y);
    if (!this.NeedOverlay(x, y))
      return true;
    // Overlays are added only when the detail setting is Low. Each neighbour gets a quad only when
    // DrawOverlay accepts it.
    if (EGame.i.getSettings().detailMode == DetailMode.Low)
    {
      nTileRenderer.neigh[0].x = x - 1;
      nTileRenderer.neigh[0].y = y;
      nTileRenderer.neigh[1].x = x;
      nTileRenderer.neigh[1].y = y - 1;
      nTileRenderer.neigh[2].x = x + 1;
      nTileRenderer.neigh[2].y = y;
      nTileRenderer.neigh[3].x = x;
      nTileRenderer.neigh[3].y = y + 1;
      for (int side = 0; side < 4; ++side)
      {
        if (this.DrawOverlay(x, y, nTileRenderer.neigh[side].x, nTileRenderer.neigh[side].y))
          this.drawTile(nTileRenderer.neigh[side].x, nTileRenderer.neigh[side].y, stack, nTileRenderer.sideIndex[side]);
      }
    }
    return true;
  }

  public void Draw()
  {
    for (int stack = 0; stack < this.images.Length; ++stack)
    {
      if (this.terrainVerts[stack].buffer != null && this.terrainVerts[stack].size != 0 && (this.images[stack] != null && this.images[stack].material != null))
      {
        // The material receives the stack's vertex count as _Amount. SetPass must run before
        // DrawMeshNow so the mesh renders with this material.
        this.images[stack].material.SetFloat("_Amount", this.terrainVerts[stack].size);
        this.images[stack].material.SetPass(0);
        if (this.meshes[stack] == null)
        {
          this.meshes[stack] = new Mesh();
          this.meshes[stack].MarkDynamic();
        }
        this.terrainTriangles[stack].Clear();
        // Each group of 4 vertices becomes two triangles, (v, v+1, v+2) and (v+2, v+3, v). The
        // loop runs over the whole buffer rather than only the used size.
        for (int vertex = 0; vertex < this.terrainVerts[stack].buffer.Length; vertex += 4)
        {
          this.terrainTriangles[stack].Add(vertex);
          this.terrainTriangles[stack].Add(vertex + 1);
          this.terrainTriangles[stack].Add(vertex + 2);
          this.terrainTriangles[stack].Add(vertex + 2);
          this.terrainTriangles[stack].Add(vertex + 3);
          this.terrainTriangles[stack].Add(vertex);
        }
        // 6 indices per 4 vertices. For example, a buffer of 8 gives (8 >> 1) × 3 = 12.
        int indexCount = (this.terrainVerts[stack].buffer.Length >> 1) * 3;
        this.terrainTriangles[stack].ForceResize(indexCount);
        this.meshes[stack].Clear();
        this.meshes[stack].vertices = this.terrainVerts[stack].buffer;
        this.meshes[stack].uv = this.terrainUVs[stack].buffer;
        this.meshes[stack].uv2 = this.terrainUV2s[stack].buffer;
        this.meshes[stack].colors32 = this.terrainColors[stack].buffer;
        this.meshes[stack].triangles = this.terrainTriangles[stack].buffer;
        Graphics.DrawMeshNow(this.meshes[stack], Vector3.zero, Quaternion.identity);
      }
    }
    this.OnPostDrawAll();
  }

  protected virtual void OnPostDrawAll()
  {
  }

  protected virtual Color getBiomeColor(int x, int y)
  {
    return BiomeMapping.biomeColors[(int) this.map.biomeMapping.GetBiome(x, y)];
  }

  protected virtual float getTopTweak()
  {
    return 0.0f;
  }

  protected virtual void onDrawStack()
  {
  }

  protected virtual void OnPostDrawStack(int index, BetterList<TileRender> stack)
  {
  }

  protected virtual void OnDrawTile(ushort tileIndex, ushort stackIndex, ushort x, ushort y)
  {
  }

  /// <summary>
  /// Appends one unit quad in tile coordinates with corners (x, y), (x+1, y), (x+1, y+1) and (x,
  /// y+1). All four vertices share the renderer's current colour.
  /// </summary>
  public void drawTile(int x, int y, int stackIndex, int tileIndex)
  {
    this.terrainVerts[stackIndex].Add(new Vector3((float) x, (float) y));
    this.terrainVerts[stackIndex].Add(new Vector3((float) (x + 1), (float) y));
    this.terrainVerts[stackIndex].Add(new Vector3((float) (x + 1), (float) (y + 1)));
    this.terrainVerts[stackIndex].Add(new Vector3((float) x, (float) (y + 1)));
    // UV2.x is the number of UV2 entries before this quad, which is 4 × the quad's index in the
    // stack; the third quad gets 8.
    Vector2 quadUV2 = new Vector2(this.terrainUV2s[stackIndex].size, 0.0f);
    this.terrainUV2s[stackIndex].Add(quadUV2);
    this.terrainUV2s[stackIndex].Add(quadUV2);
    this.terrainUV2s[stackIndex].Add(quadUV2);
    this.terrainUV2s[stackIndex].Add(quadUV2);
    this.terrainColors[stackIndex].Add(this.color);
    this.terrainColors[stackIndex].Add(this.color);
    this.terrainColors[stackIndex].Add(this.color);
    this.terrainColors[stackIndex].Add(this.color);
    float uvLeft = nTileRenderer.tileUV_Position[tileIndex].x;
    float uvTop = nTileRenderer.tileUV_Position[tileIndex].y;
    float uvWidth = nTileRenderer.tileUV_Size[tileIndex].x;
    float uvHeight = nTileRenderer.tileUV_Size[tileIndex].y;
    // V is flipped with 1 minus, because atlas rows are counted from the top while Unity texture V
    // grows upward.
    this.terrainUVs[stackIndex].Add(new Vector2(uvLeft, 1f - uvTop));
    this.terrainUVs[stackIndex].Add(new Vector2(uvLeft + uvWidth, 1f - uvTop));
    this.terrainUVs[stackIndex].Add(new Vector2(uvLeft + uvWidth, 1f - (uvTop + uvHeight)));
    this.terrainUVs[stackIndex].Add(new Vector2(uvLeft, 1f - (uvTop + uvHeight)));
  }
}
