using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>The slot a behaviour runs in: a new behaviour replaces the running one of its subtype.</summary>
public enum BehaviorSubType
{
    Move = 0,
    Skill = 1,
}

public enum FlyUpDown
{
    None = 0,
    Up = 1,
    Down = 2,
}

/// <summary>How a behaviour ended. Clear is its release without an end: the callback is dropped uncalled.</summary>
public enum BehaviorFinishState
{
    Finished = 0,
    Interrupted = 1,
    Clear = 2,
}

public delegate void OnBehaviorFinsh(BehaviorFinishState FinishState);
public delegate bool OnBehaviorTick(bool bEnd);

/// <summary>An actor in the scene: runs its move behaviours, one a subtype, in Update.</summary>
public class ECObjectComponent : MonoBehaviour
{
    class MoveBehavior
    {
        public Vector3 destPos;
        public float speed;
        public OnBehaviorFinsh callback;
        public bool hp, skill, vertDown;
        public FlyUpDown fly;
        public float upG, downG, maxTime;
        public bool airborne;
        public float vy, airTime;
    }

    readonly Dictionary<BehaviorSubType, MoveBehavior> m_Behaviors = new Dictionary<BehaviorSubType, MoveBehavior>();

    /// <summary>Moves the object toward destPos at speed units a second; callback hears how it ended.</summary>
    public void AddMoveBehavior(BehaviorSubType eSubType, Vector3 destPos, float speed, OnBehaviorFinsh callback)
    {
        Run(eSubType, new MoveBehavior { destPos = destPos, speed = speed, callback = callback });
    }

    // The HP move is the same move, plus a jump when JumpSpeedV > 0: it rises at JumpSpeedV slowed
    // by JumpUpG, then falls under JumpDownG to destPos.y, landing at once after JumpMaxTime in the
    // air when that is > 0. The rest, each in its smallest form: freefallDur > 0 makes a move that
    // starts above destPos.y and does not jump a free fall reaching destPos.y after freefallDur
    // seconds; bFreefallVertdown keeps an airborne actor that is over destPos falling straight
    // down, where false lands it there at once; FlyUpDown.Up climbs to destPos.y before moving on,
    // FlyUpDown.Down keeps its height until it is over destPos; a running skill move (bSkillMove)
    // is left alone by an HP move that is not one, which is interrupted at once.
    public void AddHPMoveBehavior(bool bReUse, BehaviorSubType eSubType, float freefallDur, FlyUpDown nFlyUpDown, Vector3 destPos, float speed, bool bSkillMove, OnBehaviorFinsh callback, float JumpSpeedV, float JumpUpG, float JumpDownG, float JumpMaxTime, bool bFreefallVertdown)
    {
        MoveBehavior cur = RunningHP(eSubType);
        if (cur != null && cur.skill && !bSkillMove)
        {
            End(callback, BehaviorFinishState.Interrupted);
            return;
        }
        MoveBehavior b = bReUse && cur != null ? cur : new MoveBehavior { hp = true };
        OnBehaviorFinsh old = b.callback;
        b.callback = callback;
        b.upG = JumpUpG;
        b.downG = JumpDownG;
        b.maxTime = JumpMaxTime;
        if (JumpSpeedV > 0 && !b.airborne)
        {
            b.airborne = true;
            b.vy = JumpSpeedV;
            b.airTime = 0;
        }
        Change(b, freefallDur, nFlyUpDown, destPos, speed, bSkillMove, bFreefallVertdown);
        if (b != cur) Run(eSubType, b);
        else End(old, BehaviorFinishState.Clear);
    }

    /// <summary>Changes the running HP move of that subtype in place.</summary>
    public void ChangeHPMoveBehParam(BehaviorSubType eSubType, float freefallDur, FlyUpDown nFlyUpDown, Vector3 destPos, float speed, bool bSkillMove, bool bFreefallVertdown)
    {
        MoveBehavior b = RunningHP(eSubType);
        if (b != null) Change(b, freefallDur, nFlyUpDown, destPos, speed, bSkillMove, bFreefallVertdown);
    }

    MoveBehavior RunningHP(BehaviorSubType eSubType)
    {
        MoveBehavior b;
        return m_Behaviors.TryGetValue(eSubType, out b) && b.hp ? b : null;
    }

    void Change(MoveBehavior b, float freefallDur, FlyUpDown nFlyUpDown, Vector3 destPos, float speed, bool bSkillMove, bool bFreefallVertdown)
    {
        b.destPos = destPos;
        b.speed = speed;
        b.fly = nFlyUpDown;
        b.skill = bSkillMove;
        b.vertDown = bFreefallVertdown;
        float height = transform.position.y - destPos.y;
        if (freefallDur > 0 && !b.airborne && height > 0)
        {
            b.airborne = true;
            b.vy = 0;
            b.airTime = 0;
            b.downG = 2 * height / (freefallDur * freefallDur);
        }
    }

    void Run(BehaviorSubType eSubType, MoveBehavior b)
    {
        MoveBehavior old;
        m_Behaviors.TryGetValue(eSubType, out old);
        m_Behaviors[eSubType] = b;
        if (old != null) End(old.callback, BehaviorFinishState.Interrupted);
    }

    /// <summary>Tells the callback how the behaviour ended; a debug build logs where the object stands.</summary>
    void End(OnBehaviorFinsh callback, BehaviorFinishState state)
    {
        if (state != BehaviorFinishState.Clear && UnityDebugHelper.DebugBuildFlag)
        {
            Debug.Log(string.Format("{0}: move {1} at {2}", name, state, transform.position));
        }
        if (callback != null) callback(state);
    }

    void Update()
    {
        foreach (KeyValuePair<BehaviorSubType, MoveBehavior> e in m_Behaviors.ToList())
        {
            MoveBehavior b;
            if (!m_Behaviors.TryGetValue(e.Key, out b) || b != e.Value || !Tick(b, Time.deltaTime)) continue;
            m_Behaviors.Remove(e.Key);
            End(b.callback, BehaviorFinishState.Finished);
        }
    }

    /// <summary>One frame of the move; true on arrival.</summary>
    bool Tick(MoveBehavior b, float dt)
    {
        Vector3 p = transform.position;
        Vector3 dest = b.destPos;
        float step = b.speed * dt;
        if (!b.airborne)
        {
            Vector3 target = dest;
            if (b.fly == FlyUpDown.Up && p.y != dest.y) target = new Vector3(p.x, dest.y, p.z);
            else if (b.fly == FlyUpDown.Down && (p.x != dest.x || p.z != dest.z)) target = new Vector3(dest.x, p.y, dest.z);
            Vector3 next = Vector3.MoveTowards(p, target, step);
            transform.position = next;
            return next == dest;
        }
        Vector3 flat = Vector3.MoveTowards(new Vector3(p.x, 0, p.z), new Vector3(dest.x, 0, dest.z), step);
        bool over = flat.x == dest.x && flat.z == dest.z;
        b.airTime += dt;
        b.vy -= (b.vy > 0 ? b.upG : b.downG) * dt;
        float y = p.y + b.vy * dt;
        if ((b.vy <= 0 && y <= dest.y) || (b.maxTime > 0 && b.airTime >= b.maxTime) || (over && !b.vertDown))
        {
            y = dest.y;
            b.airborne = false;
        }
        transform.position = new Vector3(flat.x, y, flat.z);
        return over && !b.airborne;
    }

    /// <summary>Ends the behaviours with Clear, which releases their callbacks uncalled.</summary>
    void OnDestroy()
    {
        List<MoveBehavior> all = m_Behaviors.Values.ToList();
        m_Behaviors.Clear();
        foreach (MoveBehavior b in all) End(b.callback, BehaviorFinishState.Clear);
    }
}
