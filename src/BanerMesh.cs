/*
 * Drives a banner. A theme index picks one of the mesh variants and tells a shared
 * render-to-texture helper which banner, colors and label layout to draw; two frame ends later,
 * the rendered texture goes onto the second material. Each Wind call deforms the current mesh by
 * looking up an offset for each vertex in a WindModificator grid, using the vertex position
 * normalized to the mesh bounds. Wind only deforms after SetMesh has read a mesh into the vertex
 * arrays. The high score is static, so all instances share it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BanerMesh : SingletonBehaviour<BanerMesh>{
    public int WindCageRows = 5;
    public int WindCageColumns = 10;

    private WindModificator   windModificator;

    private Vector3[]   vertices;
    private Vector3[]   newVertices;
    private Vector2[]   uv;

    private int verticesCount;
    private int uvsCount;

    private MeshFilter  meshFilter;

    private Mesh        currentBaseMesh;
    
    private float   mesh_YBound;
    private float   mesh_XBound;
    private Vector3 meshMin;

    public Texture[] textures;
    public Mesh[] meshes;

    private MeshRenderer    BanneRenderer;
    private NGUIRenderToTexture _renderToTexture;

    public BannerTransformSettings[]    Settings;

    private int numberOfColumns = 4;
    private int numberOfRows = 2;

    [Range(0, 31)]
    public int     theme_id = 0;
    private int     mesh_id = 0;

    private Color   _mainColor;
    private Color   _themeColor;

    /// <summary>
    /// Static, so a new banner's label shows the last score set on any instance.
    /// </summary>
    static private int  _bannerScore = 0;
 
    private void Awake(){

        _renderToTexture = NGUIRenderToTexture.Instance;

        meshFilter = GetComponent<MeshFilter>();
        BanneRenderer = GetComponent<MeshRenderer>();

        // Note the argument order here: columns first, then rows.
        windModificator = new WindModificator(WindCageColumns, WindCageRows);
        
        _renderToTexture.Label.text = "High Score\n" + _bannerScore.ToString("N0");
    }

    private void Start(){
        
    }

    [ContextMenu("Set")]
    public void SetRenderTexture(){

        // Index 1 is the second material slot, which shows the rendered banner texture.
        BanneRenderer.materials[1].mainTexture = _renderToTexture.GetTexture();
    }

    private void ReadMeshArray(){
        vertices = currentBaseMesh.vertices;
            // Mesh.vertices returns a new array on each read, so deformed positions written into
            // newVertices leave the rest pose in vertices intact.
            newVertices = currentBaseMesh.vertices;
        uv = currentBaseMesh.uv;

        verticesCount = vertices.Length;
        uvsCount = uv.Length;

        mesh_YBound = currentBaseMesh.bounds.size.y;
        mesh_XBound = currentBaseMesh.bounds.size.x;

        // The bounds minimum and size are used by Wind to map each vertex into the 0..1 range.
        meshMin     = currentBaseMesh.bounds.min;  
    }

    private void WriteToMesh(){
        meshFilter.mesh.vertices = newVertices;
        meshFilter.mesh.uv = uv;
        meshFilter.mesh.RecalculateNormals();

    }

    public void Wind(){

        windModificator.Update();

        for(int i = 0; i < verticesCount; i++){
            // A vertex halfway across and at the bottom maps to (0.5, 0); with 10 columns it reads
            // cell 5 of row 0, the row that sways most.
            Vector3 offset = windModificator.GetDeform(new Vector2((vertices[i] - meshMin).x / mesh_XBound, (vertices[i] - meshMin).y / mesh_YBound));
            
            // Cage offsets are in normalized units, so z is scaled by the mesh width and y by its
            // height.
            offset.z *= mesh_XBound;
            offset.y *= mesh_YBound;

            // Vertices in the top 2% of the height get no z sway, which pins the top edge; the
            // cage's top row alone still has some amplitude.
            if((vertices[i] - meshMin).y / mesh_YBound > 0.98f){
                offset.z = 0;
            }

            newVertices[i] = vertices[i] + offset;
        }

        WriteToMesh();
    }

    private void Update(){
    }

    public int ThemeId{
        get { return theme_id;}
        set{
            // With 8 themes per texture and 4 textures, 35 wraps to 3; zero or a negative value
            // gives 0.
            if(value > 0)theme_id = value % (numberOfThemesPerTexture * textures.Length);
            else theme_id = 0; 
            
            SetBaner();
        }
    }

    public int numberOfThemesPerTexture{
        get{return numberOfRows * numberOfColumns;}
    }

    public int ThemesCount{
        get{return numberOfThemesPerTexture * textures.Length;}
    }

    public Color mainColor{
        get{ return _mainColor;}
        set{
            _mainColor = value;
            SetTexture();
        }
    }

    public Color themeColor{
        get{return _themeColor;}
        set{
            _themeColor = value;
            SetTexture();
        }
    }

    public void SetBaner(){
        SetMesh();
        SetTexture();
    }

    private void SetMesh(){
        // This spreads the theme range evenly over the meshes. With 32 themes and 2 meshes, themes
        // 0-15 give 2*(15/32)=0.94, which truncates to 0, and theme 16 gives 1; the final modulo
        // keeps the result in range.
        mesh_id = (int)((float)meshes.Length * ((float)theme_id / (float)(numberOfThemesPerTexture * textures.Length))) % meshes.Length;        
            meshFilter.mesh = meshes[mesh_id];
        currentBaseMesh = meshFilter.mesh;
        ReadMeshArray();
    }

    private void SetTexture(){
        _renderToTexture.BannerId = theme_id;

        _renderToTexture.Color1 = mainColor;
        _renderToTexture.Color2 = themeColor;
        
        if(_renderToTexture.Label != null){
            // Settings needs one entry for every theme index, since theme_id indexes it directly.
            _renderToTexture.Label.transform.localPosition = new Vector3(_renderToTexture.Label.transform.localPosition.x, Settings[theme_id].VerticalPosition, _renderToTexture.Label.transform.localPosition.z);
            _renderToTexture.Label.SetDimensions((int)Settings[theme_id].Dimensions.x, (int)Settings[theme_id].Dimensions.y);

            _renderToTexture.Label.MarkAsChanged();
        }

        // Coroutines can only start on an active object; restarting cancels any pending refresh,
        // so only one texture assignment is ever waiting.
        if(gameObject.activeInHierarchy){
            StopCoroutine("UpdateTexture");
            StartCoroutine("UpdateTexture");
        }
    }

    private IEnumerator UpdateTexture(){
        // The texture is assigned only after two frame ends have passed since the banner id,
        // colors and label were set above.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        SetRenderTexture();
    }


    public void SetScore(int score){

        // An unchanged score does nothing. The label text is updated before SetTexture so that the
        // refresh shows the new score.
        if(_bannerScore != score){
            _renderToTexture.Label.text = "High Score\n" + score.ToString("N0");

            SetTexture();
        
            _bannerScore = score;
        }
    }
}
