<?xml version="1.0" encoding="UTF-8"?>
<tileset version="1.10" tiledversion="1.10.2" name="tiles_fortress" tilewidth="16" tileheight="16" spacing="2" margin="1" tilecount="64" columns="8">
 <image source="tiles_fortress.png" width="144" height="144"/>
</tileset>
