<?xml version="1.0" encoding="UTF-8"?>
<tileset version="1.10" tiledversion="1.10.2" name="tiles_flame" tilewidth="16" tileheight="16" spacing="2" margin="1" tilecount="289" columns="17">
 <image source="tiles_flame.png" width="320" height="320"/>
</tileset>
