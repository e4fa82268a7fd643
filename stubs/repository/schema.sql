-- The repository tables that the modelling tool would create, reduced to the columns that
-- RepositoryAccess reads (its DataSource attributes and its SQL), as PostgreSQL DDL.

CREATE TABLE t_package (
  package_id integer PRIMARY KEY, parent_id integer NOT NULL DEFAULT 0, name varchar(255),
  ea_guid varchar(40) UNIQUE, notes text, createddate timestamp, modifieddate timestamp,
  iscontrolled integer DEFAULT 0, version varchar(50), protected integer DEFAULT 0, tpos integer,
  namespace integer DEFAULT 0, packageflags varchar(255), pkgowner varchar(255));

CREATE TABLE t_object (
  object_id integer PRIMARY KEY, package_id integer, parentid integer DEFAULT 0,
  object_type varchar(255), name varchar(255), alias varchar(255), author varchar(255),
  version varchar(50), note text, stereotype varchar(255), complexity varchar(50),
  classifier integer DEFAULT 0, createddate timestamp, modifieddate timestamp, status varchar(50),
  abstract char(1) DEFAULT '0', actionflags varchar(255), isactive integer DEFAULT 0,
  isleaf integer DEFAULT 0, isspec integer DEFAULT 0, isroot integer DEFAULT 0, gentype varchar(50),
  multiplicity varchar(50), phase varchar(50), persistence varchar(50), runstate text,
  visibility varchar(50), tpos integer, pdata1 varchar(255), pdata5 varchar(255),
  ea_guid varchar(40) UNIQUE);

CREATE TABLE t_objectproperties (
  propertyid integer PRIMARY KEY, object_id integer, property varchar(255), value varchar(255),
  notes text, ea_guid varchar(40));

CREATE TABLE t_objectconstraint (
  object_id integer, "constraint" varchar(255), constrainttype varchar(30), status varchar(50),
  weight integer, notes text);

CREATE TABLE t_objectscenarios (
  object_id integer, scenario varchar(255), scenariotype varchar(255), evalue integer, notes text,
  xmlcontent text, ea_guid varchar(40) UNIQUE);

CREATE TABLE t_attribute (
  id integer PRIMARY KEY, object_id integer, name varchar(255), notes text, "default" varchar(255),
  "precision" varchar(50), scope varchar(50), stereotype varchar(50), containment varchar(50),
  isstatic integer DEFAULT 0, iscollection integer DEFAULT 0, isordered integer DEFAULT 0,
  allowduplicates integer DEFAULT 0, lowerbound varchar(50), upperbound varchar(50),
  container varchar(50), "const" integer DEFAULT 0, derived char(1) DEFAULT '0',
  "length" varchar(50), scale varchar(50), type varchar(255), pos integer, ea_guid varchar(40));

CREATE TABLE t_attributetag (
  propertyid integer PRIMARY KEY, elementid integer, property varchar(255), value varchar(255),
  notes text, ea_guid varchar(40));

CREATE TABLE t_operationtag (
  propertyid integer PRIMARY KEY, elementid integer, property varchar(255), value varchar(255),
  notes text, ea_guid varchar(40));

CREATE TABLE t_connectortag (
  propertyid integer PRIMARY KEY, elementid integer, property varchar(255), value varchar(255),
  notes text, ea_guid varchar(40));

CREATE TABLE t_attributeconstraints (
  id integer, "constraint" varchar(255), type varchar(255), notes text);

CREATE TABLE t_operation (
  operationid integer PRIMARY KEY, object_id integer, name varchar(255), notes text,
  abstract char(1) DEFAULT '0', behaviour text, classifier varchar(50), code text,
  concurrency varchar(50), "const" integer DEFAULT 0, isleaf integer DEFAULT 0,
  pure integer DEFAULT 0, isquery integer DEFAULT 0, isroot integer DEFAULT 0,
  isstatic integer DEFAULT 0, synchronized integer DEFAULT 0, returnarray integer DEFAULT 0,
  type varchar(255), stateflags varchar(255), stereotype varchar(50), scope varchar(50),
  pos integer, ea_guid varchar(40));

CREATE TABLE t_operationparams (
  operationid integer, name varchar(255), notes text, "default" varchar(255),
  "const" integer DEFAULT 0, classifier varchar(50), kind varchar(12), type varchar(255),
  pos integer, ea_guid varchar(40));

CREATE TABLE t_operationpres (
  operationid integer, precondition varchar(255), type varchar(255), notes text);

CREATE TABLE t_operationposts (
  operationid integer, postcondition varchar(255), type varchar(255), notes text);

CREATE TABLE t_connector (
  connector_id integer PRIMARY KEY, start_object_id integer, end_object_id integer,
  name varchar(255), direction varchar(50), connector_type varchar(50), notes text,
  styleex text, pdata1 varchar(255), isleaf integer DEFAULT 0, isroot integer DEFAULT 0,
  isspec integer DEFAULT 0, stereotype varchar(50), ea_guid varchar(40),
  sourceisaggregate integer DEFAULT 0, sourcestyle text, sourcecard varchar(50),
  sourceconstraint varchar(255), sourcecontainment varchar(50), sourcechangeable varchar(50),
  sourceisnavigable integer DEFAULT 0, sourceisordered integer DEFAULT 0,
  sourcequalifier varchar(50), sourcerole varchar(255), sourcerolenote text,
  sourceroletype varchar(255), sourcestereotype varchar(255), sourceaccess varchar(50),
  destisaggregate integer DEFAULT 0, deststyle text, destcard varchar(50),
  destconstraint varchar(255), destcontainment varchar(50), destchangeable varchar(50),
  destisnavigable integer DEFAULT 0, destisordered integer DEFAULT 0,
  destqualifier varchar(50), destrole varchar(255), destrolenote text,
  destroletype varchar(255), deststereotype varchar(255), destaccess varchar(50));

CREATE TABLE t_connectorconstraint (
  connectorid integer, "constraint" varchar(255), constrainttype varchar(50), notes text);

CREATE TABLE t_diagram (
  diagram_id integer PRIMARY KEY, package_id integer, parentid integer DEFAULT 0,
  name varchar(255), notes text, diagram_type varchar(50), cx integer, cy integer, pdata text,
  tpos integer, ea_guid varchar(40));

CREATE TABLE t_diagramobjects (
  diagram_id integer, object_id integer, rectleft integer, recttop integer, rectright integer,
  rectbottom integer, sequence integer);

CREATE TABLE t_snapshot (
  snapshotid varchar(50) PRIMARY KEY, seriesid varchar(50), position integer,
  snapshotname varchar(100), notes text, style varchar(255), elementid varchar(50),
  elementtype varchar(50), strcontent text, bincontent1 bytea, bincontent2 bytea);

CREATE TABLE t_xref (
  client varchar(255), name varchar(255), description text);
