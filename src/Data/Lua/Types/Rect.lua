Rect = {}
Rect.__index = Rect

function Rect.new(x, y, width, height)
    return setmetatable({x = x or 0, y = y or 0, width = width or 0, height = height or 0}, Rect)
end

return Rect
