using bririlin.unity.ui;
using ext.util;

namespace game.map
{
	/// <summary>
	/// Base of the isometric maps. Cell (ax, ay) has its top-left draw corner at
	/// ((ax - ay) * STEP_X, (ax + ay) * STEP_Y) and its centre one step further right and down.
	/// baseType_ tells the kind: 0 deck, 1 ship inside, 2 land (world), 3 wharf.
	/// </summary>
	public abstract class MapBase
	{
		public const int DECK = 0;

		public static main.AppData apdat_;

		public int baseType_;
		public int CHIP_W;
		public int CHIP_H;
		public int STEP_X;
		public int STEP_Y;
		/// <summary>Route cost of one plain step.</summary>
		public int ONE_STEP_COST = 10;

		/// <summary>Area that the map's chips cover, in map pixels.</summary>
		public int viewX_;
		public int viewY_;
		public int viewW_;
		public int viewH_;
		/// <summary>The largest view the map has had.</summary>
		public int maxMaxViewX_;
		public int maxMaxViewY_;
		public int maxMaxViewW_;
		public int maxMaxViewH_;
		/// <summary>Area the cursor may move in.</summary>
		public int bboxX_;
		public int bboxY_;
		public int bboxW_;
		public int bboxH_;
		/// <summary>Bounds of the chips' bounding boxes.</summary>
		public int mapBBoxX_;
		public int mapBBoxY_;
		public int mapBBoxW_;
		public int mapBBoxH_;
		/// <summary>Cursor (scroll) position kept with the map.</summary>
		public int curX_;
		public int curY_;

		/// <summary>Cells {ax, ay} in the current draw area, the first drawChipCount_ of them valid.</summary>
		public sbyte[][] drawChips_;
		public int drawChipCount_;
		public int oldViewAreaX_;
		public int oldViewAreaY_;
		public int oldViewAreaW_ = -1;
		public int oldViewAreaH_ = -1;

		private int[] cellTmp_ = new int[2];
		private bool hasMaxView_;

		protected MapBase(int type, int chipW, int chipH, int stepX, int stepY)
		{
			if (apdat_ == null)
			{
				apdat_ = main.AppData.GetInstance();
			}
			baseType_ = type;
			CHIP_W = chipW;
			CHIP_H = chipH;
			STEP_X = stepX;
			STEP_Y = stepY;
			drawChips_ = new sbyte[100][];
			for (int i = 0; i < drawChips_.Length; i++)
			{
				drawChips_[i] = new sbyte[2];
			}
		}

		public abstract ChipBase[][] GetMapChips();

		public abstract int CheckRoute(ChipBase chip, int angle);

		public abstract void DrawOffScreen(Graphics g, int viewX, int viewY, int viewW, int viewH, int ofX, int ofY);

		public abstract void RegistZSort(int ofX, int ofY);

		/// <summary>Advances the map's animation by one frame.</summary>
		public virtual void Frame()
		{
		}

		/// <summary>
		/// Recomputes the view from the chips and the route costs of every chip. Must run again
		/// whenever chips change.
		/// </summary>
		public virtual void UpdataMapInfo()
		{
			ChipBase[][] chips = GetMapChips();
			if (chips == null)
			{
				return;
			}
			viewX_ = int.MaxValue;
			viewY_ = int.MaxValue;
			viewW_ = int.MinValue;
			viewH_ = int.MinValue;
			UpdateMapChipView();
			bboxX_ = viewX_;
			bboxY_ = viewY_;
			bboxW_ = viewW_;
			bboxH_ = viewH_;
			if (!hasMaxView_)
			{
				hasMaxView_ = true;
				maxMaxViewX_ = viewX_;
				maxMaxViewY_ = viewY_;
				maxMaxViewW_ = viewW_;
				maxMaxViewH_ = viewH_;
			}
			else
			{
				int r = System.Math.Max(maxMaxViewX_ + maxMaxViewW_, viewX_ + viewW_);
				int b = System.Math.Max(maxMaxViewY_ + maxMaxViewH_, viewY_ + viewH_);
				maxMaxViewX_ = System.Math.Min(maxMaxViewX_, viewX_);
				maxMaxViewY_ = System.Math.Min(maxMaxViewY_, viewY_);
				maxMaxViewW_ = r - maxMaxViewX_;
				maxMaxViewH_ = b - maxMaxViewY_;
			}
			for (int y = 0; y < chips.Length; y++)
			{
				for (int x = 0; x < chips[y].Length; x++)
				{
					if (chips[y][x] != null)
					{
						chips[y][x].UpdateNeighborRouteCost(this);
					}
				}
			}
			// The draw list is rebuilt on the next SetDrawArea.
			oldViewAreaW_ = -1;
			oldViewAreaH_ = -1;
		}

		/// <summary>With all, the whole map information (view, bounds, route costs) is made again;
		/// else only the view.</summary>
		public void UpdateMapChipView(bool all)
		{
			if (all)
			{
				UpdataMapInfo();
			}
			else
			{
				UpdateMapChipView();
			}
		}

		/// <summary>Sets the view to the area covered by the chips, and mapBBox to their bounding boxes.</summary>
		public virtual void UpdateMapChipView()
		{
			ChipBase[][] chips = GetMapChips();
			int r = int.MinValue;
			int b = int.MinValue;
			mapBBoxX_ = int.MaxValue;
			mapBBoxY_ = int.MaxValue;
			int br = int.MinValue;
			int bb = int.MinValue;
			for (int y = 0; y < chips.Length; y++)
			{
				for (int x = 0; x < chips[y].Length; x++)
				{
					ChipBase chip = chips[y][x];
					if (chip == null)
					{
						continue;
					}
					int dx = chip.GetDrawX();
					int dy = chip.GetDrawY();
					viewX_ = System.Math.Min(viewX_, dx);
					viewY_ = System.Math.Min(viewY_, dy);
					r = System.Math.Max(r, dx + CHIP_W);
					b = System.Math.Max(b, dy + CHIP_H);
					int[] bbox = chip.GetBBox();
					mapBBoxX_ = System.Math.Min(mapBBoxX_, bbox[0]);
					mapBBoxY_ = System.Math.Min(mapBBoxY_, bbox[1]);
					br = System.Math.Max(br, bbox[0] + bbox[2]);
					bb = System.Math.Max(bb, bbox[1] + bbox[3]);
				}
			}
			if (r == int.MinValue)
			{
				viewX_ = viewY_ = viewW_ = viewH_ = 0;
				mapBBoxX_ = mapBBoxY_ = mapBBoxW_ = mapBBoxH_ = 0;
				return;
			}
			viewW_ = r - viewX_;
			viewH_ = b - viewY_;
			mapBBoxW_ = br - mapBBoxX_;
			mapBBoxH_ = bb - mapBBoxY_;
		}

		public virtual void SetDrawArea(int x, int y, int w, int h, int camX, int camY)
		{
			SetDrawArea(x, y, w, h, camX, camY, 0, 0, false);
		}

		/// <summary>
		/// Lists in drawChips_ the chips whose bounding box, shifted by (chipOfX, chipOfY), meets
		/// the view moved by the camera. An unchanged view keeps the list unless force is set.
		/// </summary>
		public virtual void SetDrawArea(int viewX, int viewY, int viewW, int viewH, int camX, int camY, int chipOfX, int chipOfY, bool force)
		{
			viewX += camX;
			viewY += camY;
			if (!force && oldViewAreaX_ == viewX && oldViewAreaY_ == viewY
				&& oldViewAreaW_ == viewW && oldViewAreaH_ == viewH)
			{
				return;
			}
			oldViewAreaX_ = viewX;
			oldViewAreaY_ = viewY;
			oldViewAreaW_ = viewW;
			oldViewAreaH_ = viewH;
			drawChipCount_ = 0;
			ChipBase[][] chips = GetMapChips();
			if (chips == null)
			{
				return;
			}
			for (int y = 0; y < chips.Length; y++)
			{
				for (int x = 0; x < chips[y].Length; x++)
				{
					ChipBase chip = chips[y][x];
					if (chip == null)
					{
						continue;
					}
					int[] bbox = chip.GetBBox();
					int bx = bbox[0] + chipOfX;
					int by = bbox[1] + chipOfY;
					if (bx > viewX + viewW || by > viewY + viewH
						|| bx + bbox[2] < viewX || by + bbox[3] < viewY)
					{
						continue;
					}
					if (drawChips_.Length <= drawChipCount_)
					{
						sbyte[][] tmp = new sbyte[drawChips_.Length + 100][];
						for (int i = 0; i < tmp.Length; i++)
						{
							tmp[i] = (i < drawChips_.Length) ? drawChips_[i] : new sbyte[2];
						}
						drawChips_ = tmp;
					}
					drawChips_[drawChipCount_][0] = (sbyte)x;
					drawChips_[drawChipCount_][1] = (sbyte)y;
					drawChipCount_++;
				}
			}
		}

		public virtual int GetDepth(float x, float y)
		{
			return GetDepth((int)x, (int)y);
		}

		/// <summary>Sort key of a point: its y plus the depth of the cell under it.</summary>
		public virtual int GetDepth(int x, int y)
		{
			int[] cell = GetCellLocation(x, y);
			return y + (cell[0] + cell[1]) * CHIP_H;
		}

		public bool CheckRange(int ax, int ay)
		{
			ChipBase[][] chips = GetMapChips();
			return chips != null && 0 <= ay && ay < chips.Length && 0 <= ax && ax < chips[ay].Length;
		}

		/// <summary>The chip at column ax, row ay, or null outside the map.</summary>
		public ChipBase GetAryBaseChip(int ax, int ay)
		{
			if (!CheckRange(ax, ay))
			{
				return null;
			}
			return GetMapChips()[ay][ax];
		}

		public int GetWidthNum()
		{
			ChipBase[][] chips = GetMapChips();
			return (chips == null || chips.Length == 0) ? 0 : chips[0].Length;
		}

		public int GetHeightNum()
		{
			ChipBase[][] chips = GetMapChips();
			return (chips == null) ? 0 : chips.Length;
		}

		public int GetIsometricX(int ax, int ay)
		{
			return (ax - ay) * STEP_X;
		}

		public int GetIsometricY(int ax, int ay)
		{
			return (ax + ay) * STEP_Y;
		}

		/// <summary>Top-left draw corner of a cell, as a new {x, y}.</summary>
		public int[] GetIsometric(int ax, int ay)
		{
			return new int[] { GetIsometricX(ax, ay), GetIsometricY(ax, ay) };
		}

		/// <summary>Same as GetIsometric: where a cell is drawn, for placing a map by a cell.</summary>
		public int[] GetCellPos(int ax, int ay)
		{
			return GetIsometric(ax, ay);
		}

		/// <summary>Centre of a cell in map pixels, as a new {x, y}.</summary>
		public int[] GetCellCenter(int ax, int ay)
		{
			return new int[] { GetIsometricX(ax, ay) + STEP_X, GetIsometricY(ax, ay) + STEP_Y };
		}

		/// <summary>The cell {ax, ay} whose diamond holds the point; a shared buffer.</summary>
		public int[] GetCellLocation(int x, int y)
		{
			return GetCellLocation((float)x, (float)y);
		}

		public int[] GetCellLocation(float x, float y)
		{
			float a = x / STEP_X;
			float b = y / STEP_Y;
			cellTmp_[0] = (int)System.Math.Floor((a + b) / 2f - 0.5f);
			cellTmp_[1] = (int)System.Math.Floor((b - a) / 2f + 0.5f);
			return cellTmp_;
		}

		/// <summary>
		/// Shortest route over the chips' neighborRouteCost_[moveType] from the cell at (x, y) to
		/// the cell at (tx, ty). Positions carry yOffset below the cell centres. The route lists
		/// the centre of each cell after the start; the last point is the target itself, or, when
		/// offset is above 0, the centre of the cell offset steps before it. Empty when no route.
		/// </summary>
		public static CacheArray<int[]> MoveStart(MapBase map, int moveType, int x, int y, int tx, int ty, int dir, int offset, int flag, int yOffset)
		{
			CacheArray<int[]> result = new CacheArray<int[]>();
			int[] c = map.GetCellLocation(x, y - yOffset);
			int sx = c[0];
			int sy = c[1];
			c = map.GetCellLocation(tx, ty - yOffset);
			int gx = c[0];
			int gy = c[1];
			if (sx == gx && sy == gy)
			{
				result.AddElement(new int[] { tx, ty });
				return result;
			}
			if (!map.CheckRange(sx, sy) || !map.CheckRange(gx, gy))
			{
				return result;
			}
			ChipBase[][] chips = map.GetMapChips();
			int h = chips.Length;
			int w = chips[0].Length;
			RouteNode[][] nodes = new RouteNode[h][];
			for (int i = 0; i < h; i++)
			{
				nodes[i] = new RouteNode[w];
			}
			nodes[sy][sx] = new RouteNode(sx, sy);
			nodes[sy][sx].cost_ = 0;
			nodes[sy][sx].hcost_ = map.ONE_STEP_COST * (System.Math.Abs(gx - sx) + System.Math.Abs(gy - sy));
			nodes[sy][sx].flag_ = RouteNode.FLAG_QUEUE;
			java.util.Vector<RouteNode> open = new java.util.Vector<RouteNode>();
			open.AddElement(nodes[sy][sx]);
			int[][] direct = main.AppData.DIRECT1;
			bool found = false;
			while (0 < open.Size())
			{
				int best = 0;
				for (int i = 1; i < open.Size(); i++)
				{
					RouteNode o = open.ElementAt(i);
					RouteNode bn = open.ElementAt(best);
					if (o.cost_ + o.hcost_ < bn.cost_ + bn.hcost_)
					{
						best = i;
					}
				}
				RouteNode n = open.ElementAt(best);
				open.RemoveElementAt(best);
				n.flag_ = RouteNode.FLAG_FIX;
				if (n.x_ == gx && n.y_ == gy)
				{
					found = true;
					break;
				}
				ChipBase chip = chips[n.y_][n.x_];
				for (int i = 0; i < direct.Length; i++)
				{
					int cost = chip.neighborRouteCost_[moveType][i];
					if (cost < 0)
					{
						continue;
					}
					if (cost == 0)
					{
						cost = map.ONE_STEP_COST;
					}
					int nx = n.x_ + direct[i][0];
					int ny = n.y_ + direct[i][1];
					if (!map.CheckRange(nx, ny))
					{
						continue;
					}
					RouteNode m = nodes[ny][nx];
					if (m == null)
					{
						m = nodes[ny][nx] = new RouteNode(nx, ny);
						m.hcost_ = map.ONE_STEP_COST * (System.Math.Abs(gx - nx) + System.Math.Abs(gy - ny));
					}
					if (m.flag_ == RouteNode.FLAG_FIX || m.cost_ <= n.cost_ + cost)
					{
						continue;
					}
					m.cost_ = n.cost_ + cost;
					m.fromX_ = n.x_;
					m.fromY_ = n.y_;
					if (m.flag_ != RouteNode.FLAG_QUEUE)
					{
						m.flag_ = RouteNode.FLAG_QUEUE;
						open.AddElement(m);
					}
				}
			}
			if (!found)
			{
				return result;
			}
			java.util.Vector<RouteNode> path = new java.util.Vector<RouteNode>();
			RouteNode p = nodes[gy][gx];
			while (p != null && !(p.x_ == sx && p.y_ == sy))
			{
				path.InsertElementAt(p, 0);
				p = (p.fromX_ < 0) ? null : nodes[p.fromY_][p.fromX_];
			}
			int num = path.Size() - System.Math.Max(0, offset);
			for (int i = 0; i < num; i++)
			{
				RouteNode r = path.ElementAt(i);
				if (i == path.Size() - 1)
				{
					result.AddElement(new int[] { tx, ty });
				}
				else
				{
					int[] center = map.GetCellCenter(r.x_, r.y_);
					result.AddElement(new int[] { center[0], center[1] + yOffset });
				}
			}
			return result;
		}

		/// <summary>
		/// Drops the route points that lie on a straight line between their neighbours, so a
		/// mover goes straight along each leg; (x, y) is the start.
		/// </summary>
		public static void Smooth(MapBase map, CacheArray<int[]> route, float x, float y)
		{
			int px = (int)x;
			int py = (int)y;
			int i = 0;
			while (i + 1 < route.Size())
			{
				int[] a = route.ElementAt(i);
				int[] b = route.ElementAt(i + 1);
				long cross = (long)(a[0] - px) * (b[1] - py) - (long)(a[1] - py) * (b[0] - px);
				if (cross == 0)
				{
					route.RemoveElementAt(i);
					continue;
				}
				px = a[0];
				py = a[1];
				i++;
			}
		}
	}
}
