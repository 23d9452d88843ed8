<?xml version="1.0" encoding="UTF-8"?>
<tileset version="1.9" name="tiles_plasma" tilewidth="16" tileheight="16" spacing="2" margin="1" tilecount="16" columns="4">
 <image source="tiles_plasma.png" width="72" height="72"/>
</tileset>
