<?xml version="1.0" encoding="UTF-8"?>
<tileset version="1.2" name="tiles_thunder" tilewidth="16" tileheight="16" spacing="2" margin="1" tilecount="1" columns="1">
 <image source="tiles_thunder.png" width="18" height="18"/>
</tileset>
