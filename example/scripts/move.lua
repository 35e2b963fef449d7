-- Loads an actor prefab (it carries ECObjectComponent), walks it, then jumps it with an HP move.
-- A debug build logs where the actor stands when each move ends. Run: example lua move.lua 4
local MOVE = 0 -- BehaviorSubType.Move

GameUtil.AsyncLoad("actors/actor.prefab", function(actor)
    print("actor loaded", actor ~= nil)
    GameUtil.AddMoveBehavior(actor, MOVE, {x = 3, y = 0, z = 0}, 2, function(state)
        print("walk ended, state", state)
        -- bReUse, subtype, freefallDur, FlyUpDown.None, destPos, speed, bSkillMove, JumpSpeedV,
        -- JumpUpG, JumpDownG, JumpMaxTime, bFreefallVertdown, then the callback.
        GameUtil.AddHPMoveBehavior(actor, false, MOVE, 0, 0, {x = 3, y = 0, z = 2}, 2, false,
            5, 10, 10, 0, true, function(state)
                print("jump ended, state", state)
            end)
    end)
end)
