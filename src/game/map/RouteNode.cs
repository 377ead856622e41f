/*
 * Per-cell route search record holding the grid position, cost_ and hcost_, the predecessor
 * coordinates, and flag_ bits from the FLAG_ constants.
 */
namespace game.map {
    public class RouteNode {
        public RouteNode() {
        }

        public RouteNode(int x, int y) {
            // Costs start at int.MaxValue so any real cost compares lower, and fromX_/fromY_ of -1
            // mean no predecessor yet. Coordinates are narrowed to sbyte.
            this.cost_ = int.MaxValue;
            this.hcost_ = int.MaxValue;
            this.x_ = (sbyte)x;
            this.y_ = (sbyte)y;
            this.fromX_ = -1;
            this.fromY_ = -1;
            this.flag_ = 0;
        }

        public int cost_;
        public int hcost_;
        public sbyte x_;
        public sbyte y_;
        public sbyte fromX_;
        public sbyte fromY_;
        public sbyte flag_;
        public const sbyte FLAG_FIX = 1;
        public const sbyte FLAG_QUEUE = 2;
        public const sbyte FLAG_GOAL = 4;
        public const sbyte FLAG_LAST_GOAL = 8;
        public const sbyte FLAG_NEIGHBOR = 16;
    }
}
