-- Loads the sample resources (src/Data/Bundles) through GameUtil: asynchronously, synchronously,
-- a missing one, then with a simulated delay. Run it for a second: example lua resources.lua 1
local function report(what)
    return function(asset)
        print(what, asset ~= nil and "loaded" or "nil")
    end
end

GameUtil.AsyncLoad("texts/hello.txt", report("async text"))
GameUtil.AsyncLoad("actors/actor.prefab", report("async prefab"))
print("sync text", GameUtil.SyncLoad("texts/hello.txt") ~= nil and "loaded" or "nil")
GameUtil.AsyncLoad("texts/missing.txt", report("async missing"))
print("sync missing", GameUtil.SyncLoad("texts/missing.txt"))

-- Keep the text's bundle cached (cleanup false): with a delay, a cached load still answers during
-- the call, a fresh one later.
GameUtil.SyncLoad("texts/hello.txt", false)
GameUtil.SetResDelay(0.5, false)
print("res delay", GameUtil.GetResDelay())
GameUtil.AsyncLoad("texts/hello.txt", report("cached, delayed"), false)
print("the cached load's call has returned")
GameUtil.AsyncLoad("actors/actor.prefab", report("fresh, delayed"))
GameUtil.PrintResourceCache()
GameUtil.ClearResourceCache()
GameUtil.PrintResourceCache()
