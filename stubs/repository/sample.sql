-- A small sample model for the repository tables of schema.sql: two models, nested packages with
-- their package elements, classes with attributes, operations, constraints and tags, a use case
-- with scenarios, connectors, a package and an element diagram, and audit records.

INSERT INTO t_package (package_id, parent_id, name, ea_guid, notes, createddate, modifieddate, version, tpos, packageflags) VALUES
  (1, 0, 'Sales Model', '{A0000001-0000-4000-8000-000000000001}', 'The <b>sales</b> model', '2026-01-05', '2026-11-03', '1.0', 0, ''),
  (2, 0, 'Archive Model', '{A0000001-0000-4000-8000-000000000002}', '', '2026-01-05', '2026-01-05', '1.0', 1, ''),
  (3, 1, 'Domain', '{A0000001-0000-4000-8000-000000000003}', 'Business objects', '2026-01-06', '2026-11-03', '1.1', 0, 'isModel=0;'),
  (4, 3, 'Orders', '{A0000001-0000-4000-8000-000000000004}', '', '2026-01-06', '2026-01-06', '1.0', 0, ''),
  (5, 1, 'Use Cases', '{A0000001-0000-4000-8000-000000000005}', '', '2026-01-07', '2026-01-07', '1.0', 1, '');

INSERT INTO t_object (object_id, package_id, parentid, object_type, name, alias, author, version, note, stereotype, complexity, createddate, modifieddate, status, visibility, tpos, pdata1, ea_guid) VALUES
  (100, 1, 0, 'Package', 'Domain', 'DOM', 'alice', '1.1', 'Business objects', '', '1', '2026-01-06', '2026-11-03', 'Approved', 'Public', 0, '3', '{A0000001-0000-4000-8000-000000000100}'),
  (101, 3, 0, 'Package', 'Orders', '', 'alice', '1.0', '', '', '1', '2026-01-06', '2026-01-06', 'Proposed', 'Public', 1, '4', '{A0000001-0000-4000-8000-000000000101}'),
  (102, 1, 0, 'Package', 'Use Cases', 'UC', 'bob', '1.0', '', '', '1', '2026-01-07', '2026-01-07', 'Proposed', 'Public', 1, '5', '{A0000001-0000-4000-8000-000000000102}'),
  (10, 3, 0, 'Class', 'Customer', 'CUST', 'alice', '1.0', '<b>Buyer</b> of the shop &amp; its  partners', 'entity', '2', '2026-01-06', '2026-11-02', 'Approved', 'Public', 0, '', '{A0000001-0000-4000-8000-000000000010}'),
  (11, 4, 0, 'Class', 'Order', '', 'bob', '1.0', '', 'entity', '2', '2026-01-06', '2026-11-02', 'Proposed', 'Public', 0, '', '{A0000001-0000-4000-8000-000000000011}'),
  (12, 4, 0, 'Class', 'OrderLine', '', 'bob', '1.0', '', '', '1', '2026-01-06', '2026-01-06', 'Proposed', 'Public', 1, '', '{A0000001-0000-4000-8000-000000000012}'),
  (13, 4, 11, 'Enumeration', 'Status', '', 'bob', '1.0', '', '', '1', '2026-01-06', '2026-01-06', 'Proposed', 'Public', 0, '', '{A0000001-0000-4000-8000-000000000013}'),
  (14, 5, 0, 'UseCase', 'Place Order', '', 'bob', '1.0', '', '', '2', '2026-01-07', '2026-01-07', 'Proposed', 'Public', 0, '', '{A0000001-0000-4000-8000-000000000014}'),
  (15, 5, 0, 'Actor', 'Clerk', '', 'carol', '1.0', '', '', '1', '2026-01-07', '2026-10-01', 'Proposed', 'Public', 1, '', '{A0000001-0000-4000-8000-000000000015}');
UPDATE t_object SET isactive = 1, abstract = '1' WHERE object_id = 12;

INSERT INTO t_objectproperties (propertyid, object_id, property, value, notes, ea_guid) VALUES
  (1, 10, 'table', 'CUSTOMER', 'Database table', '{A0000001-0000-4000-8000-000000000401}'),
  (2, 10, 'owner', 'sales', '', '{A0000001-0000-4000-8000-000000000402}');

INSERT INTO t_objectconstraint (object_id, "constraint", constrainttype, status, weight, notes) VALUES
  (10, 'unique id', 'Invariant', 'Approved', 0, 'No two customers share an id'),
  (10, 'has name', 'Invariant', 'Proposed', 1, '');

INSERT INTO t_attribute (id, object_id, name, notes, "default", scope, type, pos, lowerbound, upperbound, isordered, allowduplicates, ea_guid) VALUES
  (1000, 10, 'name', 'Full name', '', 'Private', 'String', 0, '1', '1', 0, 0, '{A0000001-0000-4000-8000-000000001000}'),
  (1001, 10, 'id', '', '0', 'Private', 'int', 1, '1', '1', 1, 0, '{A0000001-0000-4000-8000-000000001001}');

INSERT INTO t_attributeconstraints (id, "constraint", type, notes) VALUES
  (1000, 'not empty', 'Invariant', 'A name is required');

INSERT INTO t_attributetag (propertyid, elementid, property, value, notes, ea_guid) VALUES
  (1, 1000, 'column', 'NAME', '', '{A0000001-0000-4000-8000-000000001100}');

INSERT INTO t_operation (operationid, object_id, name, notes, type, scope, pos, isquery, ea_guid) VALUES
  (2000, 10, 'placeOrder', 'Places a new order', 'Order', 'Public', 0, 0, '{A0000001-0000-4000-8000-000000002000}'),
  (2001, 10, 'orders', '', 'Order', 'Public', 1, 1, '{A0000001-0000-4000-8000-000000002001}');

INSERT INTO t_operationparams (operationid, name, notes, "default", kind, type, pos, ea_guid) VALUES
  (2000, 'items', 'The order lines', '', 'in', 'OrderLine', 0, '{A0000001-0000-4000-8000-000000003000}'),
  (2000, 'note', '', '""', 'in', 'String', 1, '{A0000001-0000-4000-8000-000000003001}');

INSERT INTO t_xref (client, name, description) VALUES
  ('{A0000001-0000-4000-8000-000000003000}', 'CustomProperties',
   '@PROP=@NAME=lower@ENDNAME;@TYPE=string@ENDTYPE;@VALU=1@ENDVALU;@PRMT=@ENDPRMT;@ENDPROP;@PROP=@NAME=upper@ENDNAME;@TYPE=string@ENDTYPE;@VALU=*@ENDVALU;@PRMT=@ENDPRMT;@ENDPROP;@PROP=@NAME=isOrdered@ENDNAME;@TYPE=boolean@ENDTYPE;@VALU=1@ENDVALU;@PRMT=@ENDPRMT;@ENDPROP;@PROP=@NAME=isUnique@ENDNAME;@TYPE=boolean@ENDTYPE;@VALU=0@ENDVALU;@PRMT=@ENDPRMT;@ENDPROP;');

INSERT INTO t_operationpres (operationid, precondition, type, notes) VALUES
  (2000, 'customer is active', 'pre-condition', '');
INSERT INTO t_operationposts (operationid, postcondition, type, notes) VALUES
  (2000, 'order is created', 'post-condition', '');

INSERT INTO t_operationtag (propertyid, elementid, property, value, notes, ea_guid) VALUES
  (1, 2000, 'transactional', 'true', '', '{A0000001-0000-4000-8000-000000002100}');

INSERT INTO t_objectscenarios (object_id, scenario, scenariotype, evalue, notes, xmlcontent, ea_guid) VALUES
  (14, 'Basic Path', 'Basic Path', 0, 'The clerk places an order',
   '<path><step name="Clerk enters the order" guid="{A0000001-0000-4000-8000-000000005001}" trigger="0" level="1" uses="" result="" state=""/><step name="System checks the stock" guid="{A0000001-0000-4000-8000-000000005002}" trigger="1" level="2" uses="Stock" result="" state=""><alternate guid="{A0000001-0000-4000-8000-000000005100}" level="2a" join="{A0000001-0000-4000-8000-000000005003}"/></step><step name="System confirms the order" guid="{A0000001-0000-4000-8000-000000005003}" trigger="1" level="3" uses="" result="Order placed" state="Confirmed"/></path>',
   '{A0000001-0000-4000-8000-000000005000}'),
  (14, 'Out of stock', 'Alternate', 1, '',
   '<path><step name="System offers a back order" guid="{A0000001-0000-4000-8000-000000005101}" trigger="1" level="2a.1" uses="" result="" state=""/></path>',
   '{A0000001-0000-4000-8000-000000005100}');

INSERT INTO t_connector (connector_id, start_object_id, end_object_id, name, direction, connector_type, notes, styleex, ea_guid,
    sourcecard, sourcestyle, sourceaccess, sourcerole, sourceisnavigable, destcard, deststyle, destaccess, destrole, destisnavigable) VALUES
  (500, 10, 11, 'places', 'Source -> Destination', 'Association', 'Orders of a customer', 'alias=CustOrders;', '{A0000001-0000-4000-8000-000000000500}',
    '1', 'Union=0;Derived=0;AllowDuplicates=0;Owned=0;Navigable=Non-Navigable;', 'Private', 'buyer', 0,
    '0..*', 'Union=1;Derived=1;AllowDuplicates=1;Owned=1;Navigable=Navigable;', '', 'orders', 1),
  (501, 15, 14, 'uses', 'Unspecified', 'UseCase', '', '', '{A0000001-0000-4000-8000-000000000501}',
    '', '', 'Public', '', 0, '', '', 'Public', '', 0),
  (502, 12, 12, 'replaces', 'Source -> Destination', 'Association', '', '', '{A0000001-0000-4000-8000-000000000502}',
    '0..1', 'Navigable=Non-Navigable;', 'Public', 'replacement', 0, '1', 'Owned=1;Navigable=Navigable;', 'Private', 'original', 1);

INSERT INTO t_connectorconstraint (connectorid, "constraint", constrainttype, notes) VALUES
  (500, 'at most 10 open orders', 'Invariant', '');

INSERT INTO t_connectortag (propertyid, elementid, property, value, notes, ea_guid) VALUES
  (1, 500, 'cascade', 'delete', '', '{A0000001-0000-4000-8000-000000000600}');

INSERT INTO t_diagram (diagram_id, package_id, parentid, name, notes, diagram_type, cx, cy, pdata, tpos, ea_guid) VALUES
  (200, 3, 0, 'Domain Overview', 'Customers and their orders', 'Logical', 800, 600, 'HideRel=0;PPgs.cx=2;PPgs.cy=1;ScalePI=70;', 0, '{A0000001-0000-4000-8000-000000000200}'),
  (201, 4, 11, 'Order Structure', '', 'Logical', 640, 480, 'HideRel=0;PPgs.cx=1;PPgs.cy=1;', 0, '{A0000001-0000-4000-8000-000000000201}');

INSERT INTO t_diagramobjects (diagram_id, object_id, rectleft, recttop, rectright, rectbottom, sequence) VALUES
  (200, 10, 50, -40, 200, -120, 1),
  (200, 11, 300, -40, 450, -160, 2),
  (201, 11, 20, -20, 180, -100, 1),
  (201, 13, 220, -20, 340, -90, 2);

-- Audit records: bincontent1 is a zip whose first entry is UTF-16LE XML, bincontent2 UTF-16LE XML.
INSERT INTO t_snapshot (snapshotid, seriesid, position, snapshotname, notes, style, elementid, elementtype, strcontent, bincontent1, bincontent2) VALUES
  ('L9', 'LOG', 46328375, 't_object', '{A0000001-0000-4000-8000-000000000010}', 'UPDATE', '', '', '',
   '\x504b0304140000000800d7758d5d0060e082c7000000e8010000070000007374722e6461748551c10a8240149c4f59bccb6a87a0b00ee9250883a8ee56968166d48af4f78dcf5528c2901ddf7b33bb33ae01562871c11206290acc1120626590e08a1c4f28ec88291e98c1e134e7fcc8de2113b16ff66d392bf86e1423785c63b8f0f9b8d229e20453a267d18116af0ddd6bf2312a9e70e87d7cae860fc9e7c2dd4495f43e5dddead6549da8d84bc2ca6a42499b72afe91d63f6f50f65c5af34742b2443a7d61f09fe252ae53686120da758b07a89bfe25967a241c65e315bc6c97d2097b677d9d6df7ff50d504b01021403140000000800d7758d5d0060e082c7000000e80100000700000000000000000000008001000000007374722e646174504b0506000000000100010035000000ec0000000000',
   '\x3c006d0065007400610064006100740061003e003c0052006f00770020004e0075006d006200650072003d002200310022003e003c004c006500760065006c0020004e0061006d0065003d00220043007500730074006f006d00650072002200200047005500490044003d0022007b00410030003000300030003000300031002d0030003000300030002d0034003000300030002d0038003000300030002d003000300030003000300030003000300030003000310030007d00220020004c006500760065006c004e0061006d0065003d00220043006c0061007300730022002f003e003c002f0052006f0077003e003c002f006d0065007400610064006100740061003e00'),
  ('L10', 'LOG', 46328500, 't_object', '{A0000001-0000-4000-8000-000000000011}', 'UPDATE', '', '', '',
   '\x504b0304140000000800d7758d5d320e54cda900000048010000070000007374722e64617465904b0bc2301084bf9f527a2f7d1c3c48f5a217412af8bab75844e8436aa5f8ef9d24b6a012363b9b99dd4992b2a5e5ca869e929a25296ba19e9c1b150f3c4eda4b3a16f8145217ca9e54b9ed394a572b1b362152cc0888b5025b79420973e1e8b3fb84d667af5983f88ca726149347ac30fc4a7c65b9c6aaf2c9e7609d3b452bf4e22ee47a76eab8487d96daf43afde898a91efed852f37bbdc24c1a95e197bb3b71f775f8f7d7de504b01021403140000000800d7758d5d320e54cda9000000480100000700000000000000000000008001000000007374722e646174504b0506000000000100010035000000ce0000000000',
   '\x3c006d0065007400610064006100740061003e003c0052006f00770020004e0075006d006200650072003d002200310022003e003c004c006500760065006c0020004e0061006d0065003d0022004f0072006400650072002200200047005500490044003d0022007b00410030003000300030003000300031002d0030003000300030002d0034003000300030002d0038003000300030002d003000300030003000300030003000300030003000310031007d00220020004c006500760065006c004e0061006d0065003d00220043006c0061007300730022002f003e003c002f0052006f0077003e003c002f006d0065007400610064006100740061003e00'),
  ('L11', 'LOG', 46329750, 't_object', '{A0000001-0000-4000-8000-000000000003}', 'UPDATE', '', '', '',
   '\x504b0304140000000800d7758d5d8168e954a400000046010000070000007374722e6461746d90d10a82301885bf4709ef4d571011d64dde046110e5bd9544a009a9f8fa1d37918a18dbfeff9c6f3b63117b2aeeec68c829d91011ab6ac878505033e1ac35e7c51a4f6a21fdaade9313abefcf9da495da7b6246a8b9c0c768f8eae6220d4b56aac361f5086cd651e99dfc8456375cc61ca3d9fb5bf985f59e96cac69cd4b2b5922b798e3e88bd894bed3bdb81344c3f1213a9dd5fc68c4cf095eb14f75257fffed91b504b01021403140000000800d7758d5d8168e954a4000000460100000700000000000000000000008001000000007374722e646174504b0506000000000100010035000000c90000000000',
   '\x3c006d0065007400610064006100740061003e003c0052006f00770020004e0075006d006200650072003d002200310022003e003c004c006500760065006c0020004e0061006d0065003d00220044006f006d00610069006e002200200047005500490044003d0022007b00410030003000300030003000300031002d0030003000300030002d0034003000300030002d0038003000300030002d003000300030003000300030003000300030003000300033007d00220020004c006500760065006c004e0061006d0065003d0022005000610063006b0061006700650022002f003e003c002f0052006f0077003e003c002f006d0065007400610064006100740061003e00'),
  ('L8', 'LOG', 46296333, 't_object', '{A0000001-0000-4000-8000-000000000015}', 'UPDATE', '', '', '',
   '\x504b0304140000000800d7758d5d2a859314a200000046010000070000007374722e6461746590410b82401085bf9f22de45ed1011d6c52e41184475b79208b5c00cff7e6f7773a13accecdb996fe62d9bb1e1c195353d152d4b3256523d25371a9e041c942b3a16849c55ef34d14807224b3bb717dbea34c48444312522958a14a9c8841973e5e4934362ebb5d3ae41fd8297369cbc4faa30fddc7a99dedd52a5f719b5e3b6a22e228eaa1ade31e3cb47b742b7e18fcaa50d557b2efef27515f752a77fffec0d504b01021403140000000800d7758d5d2a859314a2000000460100000700000000000000000000008001000000007374722e646174504b0506000000000100010035000000c70000000000',
   '\x3c006d0065007400610064006100740061003e003c0052006f00770020004e0075006d006200650072003d002200310022003e003c004c006500760065006c0020004e0061006d0065003d00220043006c00650072006b002200200047005500490044003d0022007b00410030003000300030003000300031002d0030003000300030002d0034003000300030002d0038003000300030002d003000300030003000300030003000300030003000310035007d00220020004c006500760065006c004e0061006d0065003d0022004100630074006f00720022002f003e003c002f0052006f0077003e003c002f006d0065007400610064006100740061003e00');
