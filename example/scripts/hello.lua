-- Prints through the game's print, then the API version GameUtil reports.
print("hello from Lua", 1 + 1)
print("code version", GameUtil.GetCurCodeVersion())
