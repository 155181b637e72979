using UnityEngine;

public class SpriteManager 
{
	private Vector2 offset;
	public int totalCells = 1;
	public int fps = 10;
	/// <summary>
	/// The table is fixed at 16 entries. colCount * rowCount, and startCell + totalCells, must both
	/// stay within 16.
	/// </summary>
	private Vector2[] offsetIndex = new Vector2[16];
	private Vector2 cellSize;
	private Renderer renderer;
	public int colCount;
	public int rowCount;
	public int startCell;
	
	public SpriteManager(int colCount, int rowCount, Renderer renderer)
	{
		//set the column and row variables with their respective parameters
		this.colCount = colCount;
		this.rowCount = rowCount;
		this.renderer = renderer;
		
		//calculates the cell size based on the number of columns and rows
		cellSize = new Vector2(1.0f/colCount,1.0f/rowCount);
		
		//sets the renderer's texture size to the cell size calculated above
		renderer.material.SetTextureScale("_MainTex", cellSize);
		
		buildOffsetList(colCount, rowCount);
	}

	//This function is meant to set the sprite animation
	// using a sprite sheet.
	// The Texture Mode should be set to Repeat.
	// Param : renderer of the component
	public void SetSpriteAnimation(Renderer renderer){
				
		//calculates which tile to displayed based on the time passed since start
		int index = (int)(Time.time*fps+0.5);
		
		//keeps the index between 0 and totalCells
		index = index%totalCells;
		
		//calculates the cell size based on the number of columns and rows
		Vector2 cellScale = new Vector2(1.0f/colCount,1.0f/rowCount);
		
		//calculates the offset for the texture being displayed
		offset = offsetIndex[startCell+index];
		
		renderer.material.SetTextureOffset("_MainTex", offset);
		
		//sets the cell size for the renderer
		renderer.material.SetTextureScale("_MainTex", cellScale);
	}
	
	// This function is meant to set the position of a sprite
	// to a specific tile based on its index. The index is calculated
	// based on the number of rows and columns in the sprite sheet.
	public void SetCell(int index)
	{
		// With colCount 2, index 3 gives row 1 and column 1, so the offset is (cellSize.x, 0).
		int row = (index / colCount);
		int column = (index % colCount);
		//calculates the offset for the texture being displayed
		Vector2 offset = new Vector2(column*cellSize.x,(cellSize.y-row*cellSize.y));
		renderer.material.SetTextureOffset("_MainTex", offset);
	}
	
	// This function is meant to build an offset list
	// that can then be used to find the right tile
	// when animating the sprite.
	public void buildOffsetList(int colCount, int rowCount){
		int total = colCount * rowCount;	

		Vector2 size = new Vector2(1.0f/colCount,1.0f/rowCount);
		
		for(int i = 0; i < total; i++){

			// offsetX grows past 1 along the sheet and relies on Repeat wrapping. With 4 columns,
			// i = 5 gives 1.25, which shows as 0.25.
			float offsetX = (float)i / colCount;
			// With 2 rows, cells in the first row get an offset of 0.5 and those in the second row
			// get 0.
			float offsetY = size.y - ((i/colCount) * size.y);
			
			offsetIndex[i] = new Vector2(offsetX, offsetY);
		}
	}
	
	public void setStartCell(int start)
	{
		startCell = start;
	}
	
	public int getStartCell()
	{
		return startCell;
	}
	
	public void setTotalCells(int total)
	{
		totalCells = total;
	}
	
	public int getTotalCells()
	{
		return totalCells;
	}
	
	public void setFps(int framesPerSecond)
	{
		fps = framesPerSecond;
	}
	
	public int getFps()
	{
		return fps;
	}
}
