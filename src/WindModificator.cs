/*
 * Keeps a columns-by-rows grid of offsets that is refilled on each Update from time-driven sines
 * plus Perlin noise, on z only. Lookups take a normalized 2D position and return its cell.
 * Amplitude falls linearly with the row index, so row 0 moves most. Until Update first runs, every
 * cell is a zero vector.
 */
using UnityEngine;

public class WindModificator{
    private  Vector3[]   OffsetCage;

    private  int            columns = 5;
    private  int            rows    = 10;

    /// <summary>
    /// yz scales the row-phase waves and the noise, and xz, divided by 4, scales the column wave.
    /// </summary>
    private float           yz       = 0.14f;
    private float           xz       = 0.28f;

    public WindModificator(int columns, int rows){
        InitCage(columns, rows);
    }

    void InitCage(int columns, int rows){
        this.rows       = rows;
        this.columns    = columns;
        OffsetCage      = new Vector3[columns * rows];
    }

    public void Update(){
        BulidDeformCage();
    }

    public Vector3 GetDeform(Vector2 pos){
        // Truncation picks the cell. With 5 columns, x 0.99 gives 4 and 1.0 gives 5, and the clamp
        // below pulls 5 back to 4.
        int x = (int)(pos.x * columns);
        int y = (int)(pos.y * rows);

        x = x < 0 ? 0 : x;
        y = y < 0 ? 0 : y;

        x = x > columns - 1 ? columns - 1 : x;
        y = y > rows - 1 ? rows - 1 : y;
        // The grid is row-major, so each row holds columns consecutive cells.
        return OffsetCage[x + y * columns];      
    }

    private void BulidDeformCage(){
        float rowPhase = 0;
        float amplitude = 0;
        float columnPhase = 0;

        int i = 0;

        for(int y = 0; y < rows; y++){
            // Row y has amplitude and phase 1 - y/rows; with 10 rows that runs from 1.0 at row 0
            // down to 0.1 at the last row.
            rowPhase = amplitude = 1f - (float)y / rows;

            for(int x = 0; x < columns; x++){
                columnPhase = (float)x / columns;
            
                OffsetCage[i].z = Mathf.Sin(Time.time * 3.14f + rowPhase * 10) * amplitude * yz;
                OffsetCage[i].z += Mathf.Sin(Time.time * 3.14f + rowPhase * 5) * amplitude * yz * (0.5f + 0.2f * Mathf.Sin(Time.time * 0.5f));

                OffsetCage[i].z += Mathf.Sin(Time.time * 3.14f + columnPhase * 8) * amplitude *  xz / 4;
                
                OffsetCage[i].z += Mathf.PerlinNoise(Time.time * 3.14f / 4f + rowPhase, Time.time * 3.14f / 4f + columnPhase / 4)*amplitude * yz;
            
                // Only z carries wind, so x and y are zeroed in every cell.
                OffsetCage[i].x = OffsetCage[i].y = 0;
           
                i++;
            }
        }
    }
}
