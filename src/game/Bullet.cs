/*
 * Simulates and stores one projectile: each Updata call moves it, checks the player's deck for a
 * hit and reports whether it has ended. Draw renders its current frame, and Save/Load stream its
 * fields in one fixed order. All instances share one AppData reference, fetched by the first
 * constructor call, which supplies bullet data, the player and the bullet resource.
 */
namespace game {

public class Bullet {

    /// <summary>
    /// Added to h_ on each Updata. A cannon shot starts at -12, so after n updates h_ is -12 +
    /// 0.25n, which first exceeds zero on update 49.
    /// </summary>
    public const float G = 0.25f;

    static main.AppData apdat_;

    public int modelID_;

    public float x_;

    public float y_;

    public float h_;

    public float vx_;

    public float vy_;

    public sbyte dir_;

    public float pow_;

    public int frame_;

    public Bullet() {
        if (apdat_ == null) {
            apdat_ = main.AppData.GetInstance();
        }
    }

    public Bullet(int modelID, float x, float y, float h, sbyte dir) {
        if (apdat_ == null) {
            apdat_ = main.AppData.GetInstance();
        }
        modelID_ = modelID;
        dir_ = dir;
        x_ = x;
        y_ = y;
        h_ = h;
    }

    public static Bullet CreateCannon(float x, float y, sbyte dir) {
        return new Bullet(0, x, y, -12f, dir);
    }

    /// <summary>
    /// Returns true when the bullet should end, either on a deck hit or once h_ is above zero.
    /// Bullet data of any type other than 0 returns false on every call.
    /// </summary>
    public bool Updata() {
        data.BulletData bulletData = apdat_.bulletData_[(int)modelID_];
        if (bulletData.type_ == 0) {
            float num = 0f;
            float num2 = 0f;
            // Direction 3 moves by (-8,-4) per update and direction 1 by (8,4). Any other
            // direction stays in place while h_ still rises.
            if (dir_ == 3) {
                num -= 8f;
                num2 -= 4f;
            } else if (dir_ == 1) {
                num += 8f;
                num2 += 4f;
            }
            num /= 4f;
            num2 /= 4f;
            // Four quarter-size substeps each test the next point before moving, so small deck
            // chips are not stepped over. For example, direction 1 from (10,5) tests (12,6),
            // (14,7), (16,8) and (18,9), then ends at (18,9).
            for (int i = 0; i < 4; i++) {
                float num3 = x_ + num;
                float num4 = y_ + num2;
                map.DeckChip deckChip = apdat_.player_.GetDeckChip(num3, num4);
                if (deckChip != null) {
                    Ship deckParentShip = apdat_.player_.GetDeckParentShip((int)num3, (int)num4);
                    int[] slopeInfo = deckChip.GetSlopeInfo();
                    if (slopeInfo != null) {
                        deckChip.showSlope_ = 1;
                        apdat_.player_.AddEffectFlyingSlope(
                            slopeInfo[0], slopeInfo[1],
                            deckChip.GetDrawX() + (int)deckParentShip.GetX(),
                            deckChip.GetDrawY() - deckChip.GetHeight() + (int)deckParentShip.GetY(), dir_);
                    }
                    apdat_.player_.AddEffect(0, (int)num3, (int)num4);
                    // The ship shakes toward the travel direction: (-4,-2) for direction 3 and
                    // (4,2) otherwise.
                    deckParentShip.SetShakeX(dir_ != 3 ? 4 : -4);
                    deckParentShip.SetShakeY(dir_ != 3 ? 2 : -2);
                    // On a hit, x_ and y_ keep their last position; the tested point only places
                    // the effect.
                    return true;
                }
                x_ += num;
                y_ += num2;
            }
            h_ += G;
            if (0f < h_) {
                return true;
            }
        }
        return false;
    }

    public void Draw(bririlin.unity.ui.Graphics g, int x, int y) {
        apdat_.resBullet_.DrawSeb(g, x, y, apdat_.bulletData_[(int)modelID_].seb_, frame_);
    }

    /// <summary>
    /// The order must match Load, since the stream carries no field tags.
    /// </summary>
    public void Save(java.io.OutputStream os) {
        bririlin.unity.util.StreamUtil.WriteInt(os, modelID_);
        bririlin.unity.util.StreamUtil.WriteFloat(os, x_);
        bririlin.unity.util.StreamUtil.WriteFloat(os, y_);
        bririlin.unity.util.StreamUtil.WriteFloat(os, h_);
        bririlin.unity.util.StreamUtil.WriteFloat(os, vx_);
        bririlin.unity.util.StreamUtil.WriteFloat(os, vy_);
        bririlin.unity.util.StreamUtil.WriteByte(os, dir_);
        bririlin.unity.util.StreamUtil.WriteFloat(os, pow_);
        bririlin.unity.util.StreamUtil.WriteInt(os, frame_);
    }

    public void Load(java.io.InputStream var_in) {
        modelID_ = bririlin.unity.util.StreamUtil.ReadInt(var_in);
        x_ = bririlin.unity.util.StreamUtil.ReadFloat(var_in);
        y_ = bririlin.unity.util.StreamUtil.ReadFloat(var_in);
        h_ = bririlin.unity.util.StreamUtil.ReadFloat(var_in);
        vx_ = bririlin.unity.util.StreamUtil.ReadFloat(var_in);
        vy_ = bririlin.unity.util.StreamUtil.ReadFloat(var_in);
        dir_ = bririlin.unity.util.StreamUtil.ReadByte(var_in);
        pow_ = bririlin.unity.util.StreamUtil.ReadFloat(var_in);
        frame_ = bririlin.unity.util.StreamUtil.ReadInt(var_in);
    }
}

}
