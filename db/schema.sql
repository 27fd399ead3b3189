-- The tables the aspects read and write, in their plainest form.
CREATE TABLE oik_itembynumid (id int PRIMARY KEY, bin1 bytea, txt1 text, contenttype int);
CREATE TABLE oik_sch_bindings (id uuid PRIMARY KEY, tob_scheme int, tob_type int, tob_object int,
  binding_type int, name text, value text, tma int, tma_type int,
  parent_scheme int, parent_type int, parent_object int);
CREATE TABLE oik_doc_scheme (scheme_id int PRIMARY KEY);
CREATE TABLE oik_sch_widgets (sch_id text);
CREATE TABLE oik_placards_active (tob_scheme int);
CREATE TABLE oik_map (mapid int PRIMARY KEY, sourceid int, centerlatitude double precision,
  centerlongitude double precision, zoom int, zoommin int, zoommax int);
CREATE TABLE oik_mapsource (sourceid int PRIMARY KEY, tile_urlformat text);
CREATE TABLE oik_placards_types (id int PRIMARY KEY, name text, action int, icon bytea, priority int);
CREATE TABLE oik_sch_customizations (id int PRIMARY KEY, customization_id int, value text,
  voltage_level text, color text);
