using UnityEngine;

namespace Rentavel
{
	/// <summary>
	/// Points inside a rectangle, either random anywhere or cell by cell on a grid set by
	/// SetGridCellSize.
	/// </summary>
	public class GBRectSpawnPointPool : GBSpawnPointPool
	{
		//Vital
		public Vector3 TopLeft;
		public Vector3 BottomRight;
		public GameObject TopLeftSample;
		public GameObject BottomRightSample;
		private GBSpawnPoint ReturnedPoint;
		
		//Details
		private GBRectSpawnPointPoolType Type;
		
		//Context  
		private float CellWidth;
		private float CellHeight;
		private int Rows;
		private int Cols;
		private int NextRowIdx;
		private int NextColIdx;
		
		public override int Count {
			get {
				// Only grid mode has a finite count.
				return Type == GBRectSpawnPointPoolType.Grid ? Rows * Cols : int.MaxValue;
			}
		}
		public float Width {
			get {
				return Mathf.Abs(BottomRight.x - TopLeft.x);
			}
		}
		public float Height {
			get {
				return Mathf.Abs(TopLeft.y - BottomRight.y);
			}
		}
		
		void Awake() {
		}
		
		public void SetGridCellSize (float cellW, float cellH) {
			this.Type = GBRectSpawnPointPoolType.Grid;
			this.CellWidth = cellW;
			this.CellHeight = cellH;
			// Whole cells only, with at least one per axis; e.g. width 10 and cell 3 give 3
			// columns.
			this.Cols = Mathf.FloorToInt(this.Width / this.CellWidth);
			if(Cols <= 0) {
				Cols = 1;
			}
			this.Rows = Mathf.FloorToInt(this.Height / this.CellHeight);
			if(Rows <= 0) {
				Rows = 1;
			}
		}
		
		public void SetContinuous() {
			this.Type = GBRectSpawnPointPoolType.Continuous;
		}
		
		public override void ResetPool ()
		{
			//Start at the origin, which is maintained by the default values of each counter.
			this.NextRowIdx = 0;
			this.NextColIdx = 0;
		}
		
		public override GBSpawnPoint GetNextPoint () {
			if(ReturnedPoint == null) {
				var vObj = new GameObject("_GeneratedSpawnPoint");
				ReturnedPoint = vObj.AddComponent<GBSpawnPoint>();
				vObj.transform.parent = this.transform;
			}
			
			if(this.Type == GBRectSpawnPointPoolType.Continuous) {
				
				// Assumes TopLeft.x is right of BottomRight.x and TopLeft.y is below
				// BottomRight.y; Unity's float Range gives the same spread either way round.
				var x = UnityEngine.Random.Range(BottomRight.x, TopLeft.x);
				var y = UnityEngine.Random.Range(TopLeft.y, BottomRight.y);
				var z = TopLeft.z;
				ReturnedPoint.transform.position = new Vector3(x, y, z);
				return ReturnedPoint;
			}
			
			if(this.Random) {
				// The int overload of Range excludes the maximum, so indexes stay within the grid.
				NextColIdx = Mathf.RoundToInt(UnityEngine.Random.Range(0, Cols));
				NextRowIdx = Mathf.RoundToInt(UnityEngine.Random.Range(0, Rows));
			}
			
			
			// Rows count up from BottomRight.y; the point is a cell corner, not its centre.
			var gridX = NextColIdx * CellWidth + TopLeft.x;
			var gridY = NextRowIdx * CellHeight + BottomRight.y;
			ReturnedPoint.transform.position = new Vector3(gridX, gridY, TopLeft.z);
			if(this.Random == false) {
				// Uses the current cell, then moves on, so the first point after ResetPool is the
				// origin cell.
				SetNextGridIndex();
			}
			return ReturnedPoint;
		}
		
		void SetNextGridIndex()
		{
			//Loop from the left to right, top to bottom
			
			//LOOP LOGIC
				// Determine if we are moving left to right or right to left.
				// If moving left to right
					//First, increment to the right by a cell width
					//Then determine if we are past the number of columns and row has begun.
						//Wrap around to the left
						//Move down by a row.
			
			
			if(Reverse == false) {

				//Next Column
				if(++NextColIdx >= Cols) {
					//Wrap around to the left
					NextColIdx = 0;
					//Next Row
					if(++NextRowIdx >= Rows) {	
						//Wrap around to the top
						NextRowIdx = 0;
					}
				}
				
			} else {
				
				//Next Column
				if(--NextColIdx < 0) {
					//Wrap around to the right
					NextColIdx = Cols - 1;
					//Next Row
					if(--NextRowIdx < 0) {
						//Wrap around to the bottom
						NextRowIdx = Rows - 1;
					}
				}
				
			}
		}
		
		public override void SkipPoints(int count) {
			// Skipping has no effect in continuous mode.
			if(this.Type == GBRectSpawnPointPoolType.Grid) {	
				while(count-- > 0) {
					SetNextGridIndex();
				}
			}
		}
	}
}
