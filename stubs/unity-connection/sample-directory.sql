-- Sample data for the STAND-IN directory database (unitydirdb): a dozen users and the objects
-- around them, so that every job of Bulk User Delete has something to act on.
-- Ids: users u...NN, their own call handlers h...NN, other handlers h...-0001-...NN.

INSERT INTO tbl_cos VALUES ('cos00000-0000-0000-0000-000000000001', 'Voice Mail User COS'), ('cos00000-0000-0000-0000-000000000002', 'Executive COS');
INSERT INTO tbl_mediaswitch VALUES ('ms000000-0000-0000-0000-000000000001', 'PhoneSystem'), ('ms000000-0000-0000-0000-000000000002', 'Branch PBX');
INSERT INTO tbl_partition VALUES ('pt000000-0000-0000-0000-000000000001', 'Main Partition'), ('pt000000-0000-0000-0000-000000000002', 'Branch Partition');
INSERT INTO tbl_mailboxstore VALUES ('mbs00000-0000-0000-0000-000000000001', 'unitymbxdb1');

CREATE TEMPORARY TABLE sample_user (n int, alias text, firstname text, lastname text, ext text, undeletable smallint, ldaptype smallint,
                                    ldapccmuserid text, cos int, switch int, partition int, template smallint);
INSERT INTO sample_user VALUES
    (1, 'operator', 'Operator', '', '0', 1, 0, NULL, 1, 1, 1, 0),
    (2, 'replacement', 'Replacement', 'Mailbox', '1000', 0, 0, NULL, 1, 1, 1, 0),
    (3, 'jdoe', 'Jane', 'Doe', '1002', 0, 0, NULL, 1, 1, 1, 0),
    (4, 'bwayne', 'Bruce', 'Wayne', '1003', 0, 0, NULL, 2, 1, 1, 0),
    (5, 'ckent', 'Clark', 'Kent', '1004', 0, 4, NULL, 1, 1, 1, 0),
    (6, 'dprince', 'Diana', 'Prince', '1005', 0, 0, 'dprince', 1, 1, 1, 0),
    (7, 'pparker', 'Peter', 'Parker', '1006', 0, 0, NULL, 1, 1, 1, 0),
    (8, 'tstark', 'Tony', 'Stark', '1007', 0, 0, NULL, 2, 1, 1, 0),
    (9, 'hpotts', 'Pepper', 'Potts', '1008', 0, 0, NULL, 2, 1, 1, 0),
    (10, 'nromanoff', 'Natasha', 'Romanoff', '2001', 0, 0, NULL, 1, 2, 2, 0),
    (11, 'srogers', 'Steve', 'Rogers', '2002', 0, 0, NULL, 1, 2, 2, 0),
    (12, 'bbanner', 'Bruce', 'Banner', '2003', 0, 0, NULL, 1, 2, 2, 0),
    (13, 'undeliverablemessagesmailbox', 'Undeliverable', 'Messages', '9999', 1, 0, NULL, 1, 1, 1, 0),
    (14, 'voicemailusertemplate', 'Voice Mail User', 'Template', NULL, 1, 0, NULL, 1, 1, 1, 1);

INSERT INTO tbl_handler SELECT format('h0000000-0000-0000-0000-%s', lpad(n::text, 12, '0')), trim(firstname || ' ' || lastname) FROM sample_user;
INSERT INTO tbl_callhandler (objectid, istemplate, isprimary) SELECT format('h0000000-0000-0000-0000-%s', lpad(n::text, 12, '0')), template, 1 FROM sample_user;
INSERT INTO tbl_user SELECT format('u0000000-0000-0000-0000-%s', lpad(n::text, 12, '0')), alias, firstname, lastname, trim(firstname || ' ' || lastname),
                            undeletable, ldaptype, ldapccmuserid, NULL FROM sample_user;
INSERT INTO tbl_usersubscriber (objectid, callhandlerobjectid, cosobjectid, mediaswitchobjectid, locationobjectid)
    SELECT format('u0000000-0000-0000-0000-%s', lpad(n::text, 12, '0')), format('h0000000-0000-0000-0000-%s', lpad(n::text, 12, '0')),
           format('cos00000-0000-0000-0000-%s', lpad(cos::text, 12, '0')), format('ms000000-0000-0000-0000-%s', lpad(switch::text, 12, '0')),
           'loc00000-0000-0000-0000-000000000001'
    FROM sample_user;
INSERT INTO tbl_dtmfaccessid SELECT format('x0000000-0000-0000-0000-%s', lpad(n::text, 12, '0')), 'Primary extension', ext,
                                    format('u0000000-0000-0000-0000-%s', lpad(n::text, 12, '0')), format('pt000000-0000-0000-0000-%s', lpad(partition::text, 12, '0')), 0
    FROM sample_user WHERE ext IS NOT NULL;
INSERT INTO tbl_notificationmwi SELECT format('mwi00000-0000-0000-0000-%s', lpad(n::text, 12, '0')), 'MWI-1', ext, format('u0000000-0000-0000-0000-%s', lpad(n::text, 12, '0'))
    FROM sample_user WHERE template = 0;
INSERT INTO tbl_credential SELECT format('u0000000-0000-0000-0000-%s', lpad(n::text, 12, '0')), t.type, t.secret, 0
    FROM sample_user CROSS JOIN (VALUES (3::smallint, 'WebPassword1'), (4::smallint, '12345')) AS t (type, secret) WHERE template = 0;
INSERT INTO tbl_mailbox SELECT format('mbx00000-0000-0000-0000-%s', lpad(n::text, 12, '0')), 'mbs00000-0000-0000-0000-000000000001',
                               format('u0000000-0000-0000-0000-%s', lpad(n::text, 12, '0'))
    FROM sample_user WHERE template = 0;

-- other handlers: call handlers, a call handler template, an interview and a directory handler
INSERT INTO tbl_handler VALUES
    ('h0000000-0000-0000-0001-000000000001', 'Opening Greeting'),
    ('h0000000-0000-0000-0001-000000000002', 'Sales'),
    ('h0000000-0000-0000-0001-000000000003', 'Support'),
    ('h0000000-0000-0000-0001-000000000004', 'System Call Handler Template'),
    ('h0000000-0000-0000-0001-000000000005', 'Customer Feedback'),
    ('h0000000-0000-0000-0001-000000000006', 'Company Directory');
INSERT INTO tbl_callhandler (objectid, istemplate, isprimary) VALUES
    ('h0000000-0000-0000-0001-000000000001', 0, 0), ('h0000000-0000-0000-0001-000000000002', 0, 0),
    ('h0000000-0000-0000-0001-000000000003', 0, 0), ('h0000000-0000-0000-0001-000000000004', 1, 0);

-- every call handler has the seven greetings and the twelve menu keys, set to ignore
INSERT INTO tbl_greeting (callhandlerobjectid, greetingtype, playwhat, expired)
    SELECT objectid, g.type, 0, 0 FROM tbl_callhandler
    CROSS JOIN (VALUES ('Standard'), ('Off Hours'), ('Alternate'), ('Busy'), ('Internal'), ('Error'), ('Holiday')) AS g (type);
INSERT INTO tbl_menuentry (objectid, callhandlerobjectid, touchtonekey, action)
    SELECT 'me' || substr(objectid, 3) || '-' || k.key, objectid, k.key, 0 FROM tbl_callhandler
    CROSS JOIN (VALUES ('0'), ('1'), ('2'), ('3'), ('4'), ('5'), ('6'), ('7'), ('8'), ('9'), ('*'), ('#')) AS k (key);

-- call actions that send callers to users' call handlers
INSERT INTO tbl_callaction (objectid, targethandlerobjectid) VALUES
    ('ca000000-0000-0000-0000-000000000001', 'h0000000-0000-0000-0000-000000000004'),  -- Sales key 1 -> bwayne
    ('ca000000-0000-0000-0000-000000000002', 'h0000000-0000-0000-0000-000000000004'),  -- Sales standard greeting -> bwayne
    ('ca000000-0000-0000-0000-000000000003', 'h0000000-0000-0000-0000-000000000004'),  -- Support after message -> bwayne
    ('ca000000-0000-0000-0000-000000000004', 'h0000000-0000-0000-0000-000000000008'),  -- Support key 2 -> tstark
    ('ca000000-0000-0000-0000-000000000005', 'h0000000-0000-0000-0000-000000000004'),  -- jdoe key 5 -> bwayne
    ('ca000000-0000-0000-0000-000000000006', 'h0000000-0000-0000-0000-000000000004'),  -- hpotts exit -> bwayne
    ('ca000000-0000-0000-0000-000000000007', 'h0000000-0000-0000-0000-000000000004'),  -- user template exit -> bwayne
    ('ca000000-0000-0000-0000-000000000008', 'h0000000-0000-0000-0000-000000000008'),  -- interview handler after message -> tstark
    ('ca000000-0000-0000-0000-000000000009', 'h0000000-0000-0000-0000-000000000004'),  -- directory handler zero -> bwayne
    ('ca000000-0000-0000-0000-000000000010', 'h0000000-0000-0000-0000-000000000004');  -- call handler template key 3 -> bwayne
UPDATE tbl_menuentry SET action = 2, callactionobjectid = 'ca000000-0000-0000-0000-000000000001' WHERE callhandlerobjectid = 'h0000000-0000-0000-0001-000000000002' AND touchtonekey = '1';
UPDATE tbl_greeting SET aftergreetingcallactionobjectid = 'ca000000-0000-0000-0000-000000000002' WHERE callhandlerobjectid = 'h0000000-0000-0000-0001-000000000002' AND greetingtype = 'Standard';
UPDATE tbl_callhandler SET aftermessagecallactionobjectid = 'ca000000-0000-0000-0000-000000000003', recipient_globaluserobjectid = 'u0000000-0000-0000-0000-000000000004',
                           recipient_subscriberobjectid = 'u0000000-0000-0000-0000-000000000004' WHERE objectid = 'h0000000-0000-0000-0001-000000000003';
UPDATE tbl_menuentry SET action = 2, callactionobjectid = 'ca000000-0000-0000-0000-000000000004' WHERE callhandlerobjectid = 'h0000000-0000-0000-0001-000000000003' AND touchtonekey = '2';
UPDATE tbl_menuentry SET action = 2, callactionobjectid = 'ca000000-0000-0000-0000-000000000005' WHERE callhandlerobjectid = 'h0000000-0000-0000-0000-000000000003' AND touchtonekey = '5';
UPDATE tbl_usersubscriber SET exitcallactionobjectid = 'ca000000-0000-0000-0000-000000000006' WHERE objectid = 'u0000000-0000-0000-0000-000000000009';
UPDATE tbl_usersubscriber SET exitcallactionobjectid = 'ca000000-0000-0000-0000-000000000007' WHERE objectid = 'u0000000-0000-0000-0000-000000000014';
UPDATE tbl_menuentry SET action = 2, callactionobjectid = 'ca000000-0000-0000-0000-000000000010' WHERE callhandlerobjectid = 'h0000000-0000-0000-0001-000000000004' AND touchtonekey = '3';
UPDATE tbl_callhandler SET recipient_globaluserobjectid = 'u0000000-0000-0000-0000-000000000004' WHERE objectid = 'h0000000-0000-0000-0001-000000000004';
INSERT INTO tbl_policy VALUES ('pol00000-0000-0000-0000-000000000001', 'h0000000-0000-0000-0001-000000000003', 'u0000000-0000-0000-0000-000000000004');
INSERT INTO tbl_interviewhandler VALUES ('h0000000-0000-0000-0001-000000000005', 'ca000000-0000-0000-0000-000000000008',
                                         'u0000000-0000-0000-0000-000000000004', 'u0000000-0000-0000-0000-000000000004');
INSERT INTO tbl_directoryhandler VALUES ('h0000000-0000-0000-0001-000000000006', NULL, NULL, NULL, 'ca000000-0000-0000-0000-000000000009');
INSERT INTO tbl_routingrule VALUES
    ('rr000000-0000-0000-0000-000000000001', 'Attempt Sign-In', 'h0000000-0000-0000-0001-000000000001', 1),
    ('rr000000-0000-0000-0000-000000000002', 'Executive Direct', 'h0000000-0000-0000-0000-000000000004', 3),
    ('rr000000-0000-0000-0000-000000000003', 'Executive Forwarded', 'h0000000-0000-0000-0000-000000000004', 2);
INSERT INTO tbl_smppprovider VALUES ('smpp0000-0000-0000-0000-000000000001', 'SMS Gateway', 'u0000000-0000-0000-0000-000000000004');
INSERT INTO tbl_personalrulecaller VALUES ('prc00000-0000-0000-0000-000000000001', 'u0000000-0000-0000-0000-000000000009',
                                           'u0000000-0000-0000-0000-000000000004', 'u0000000-0000-0000-0000-000000000004');

-- what jdoe (3) and bwayne (4) have to reset
INSERT INTO tbl_alternatecontactnumber VALUES
    ('acn00000-0000-0000-0000-000000000001', 'Mobile', '5551234', 'me000000-0000-0000-0000-000000000003-1'),
    ('acn00000-0000-0000-0000-000000000002', 'Assistant', '5555678', 'me000000-0000-0000-0000-000000000003-2');
UPDATE tbl_menuentry SET action = 7 WHERE callhandlerobjectid = 'h0000000-0000-0000-0000-000000000003' AND touchtonekey IN ('1', '2');
INSERT INTO tbl_dtmfaccessid VALUES
    ('x0000000-0000-0000-0001-000000000003', 'Alternate extension', '51002', 'u0000000-0000-0000-0000-000000000003', 'pt000000-0000-0000-0000-000000000001', 1),
    ('x0000000-0000-0000-0002-000000000003', 'Alternate extension', '61002', 'u0000000-0000-0000-0000-000000000003', 'pt000000-0000-0000-0000-000000000001', 2),
    ('x0000000-0000-0000-0001-000000000004', 'Alternate extension', '51003', 'u0000000-0000-0000-0000-000000000004', 'pt000000-0000-0000-0000-000000000001', 1);
INSERT INTO tbl_notificationmwi VALUES
    ('mwi00000-0000-0000-0002-000000000003', 'MWI-2', '51002', 'u0000000-0000-0000-0000-000000000003'),
    ('mwi00000-0000-0000-0003-000000000003', 'MWI-3', '61002', 'u0000000-0000-0000-0000-000000000003'),
    ('mwi00000-0000-0000-0002-000000000004', 'MWI-2', '51003', 'u0000000-0000-0000-0000-000000000004');
INSERT INTO tbl_alternatename VALUES
    ('an000000-0000-0000-0001-000000000003', 'Janie', 'Doe', 'u0000000-0000-0000-0000-000000000003'),
    ('an000000-0000-0000-0002-000000000003', 'J', 'Doe', 'u0000000-0000-0000-0000-000000000003');
INSERT INTO tbl_streamfile VALUES
    ('sf000000-0000-0000-0001-000000000003', 'jdoe_voicename.wav'),
    ('sf000000-0000-0000-0002-000000000003', 'jdoe_standard.wav'),
    ('sf000000-0000-0000-0003-000000000003', 'jdoe_alternate.wav'),
    ('sf000000-0000-0000-0001-000000000004', 'bwayne_voicename.wav'),
    ('sf000000-0000-0000-0002-000000000004', 'bwayne_standard.wav');
UPDATE tbl_user SET voicename = alias || '_voicename.wav' WHERE alias IN ('jdoe', 'bwayne');
UPDATE tbl_greeting SET playwhat = 1 WHERE (callhandlerobjectid = 'h0000000-0000-0000-0000-000000000003' AND greetingtype IN ('Standard', 'Alternate'))
                                        OR (callhandlerobjectid = 'h0000000-0000-0000-0000-000000000004' AND greetingtype = 'Standard');
INSERT INTO tbl_greetingstreamfile VALUES
    ('h0000000-0000-0000-0000-000000000003', 'Standard', 1033, 'sf000000-0000-0000-0002-000000000003'),
    ('h0000000-0000-0000-0000-000000000003', 'Alternate', 1033, 'sf000000-0000-0000-0003-000000000003'),
    ('h0000000-0000-0000-0000-000000000004', 'Standard', 1033, 'sf000000-0000-0000-0002-000000000004');
INSERT INTO tbl_notificationdevice VALUES
    ('nd000000-0000-0000-0001-000000000003', 'Pager', 1, 'u0000000-0000-0000-0000-000000000003'),
    ('nd000000-0000-0000-0002-000000000003', 'SMTP', 1, 'u0000000-0000-0000-0000-000000000003'),
    ('nd000000-0000-0000-0003-000000000003', 'HTML', 1, 'u0000000-0000-0000-0000-000000000003'),
    ('nd000000-0000-0000-0004-000000000003', 'Home Phone', 1, 'u0000000-0000-0000-0000-000000000003'),
    ('nd000000-0000-0000-0005-000000000003', 'Work Phone', 0, 'u0000000-0000-0000-0000-000000000003'),
    ('nd000000-0000-0000-0001-000000000004', 'SMTP', 1, 'u0000000-0000-0000-0000-000000000004');
INSERT INTO tbl_personalgroup VALUES
    ('pg000000-0000-0000-0001-000000000003', 'Book Club', 'u0000000-0000-0000-0000-000000000003'),
    ('pg000000-0000-0000-0002-000000000003', 'Project Team', 'u0000000-0000-0000-0000-000000000003'),
    ('pg000000-0000-0000-0001-000000000004', 'Board', 'u0000000-0000-0000-0000-000000000004');

-- public distribution lists
INSERT INTO tbl_distributionlist VALUES
    ('dl000000-0000-0000-0000-000000000001', 'All Voice Mail Users', 'allvoicemailusers', '8000'),
    ('dl000000-0000-0000-0000-000000000002', 'Executives', 'executives', '8001');
INSERT INTO tbl_distributionlistmember SELECT 'dl000000-0000-0000-0000-000000000001', objectid FROM tbl_user WHERE undeletable = 0;
INSERT INTO tbl_distributionlistmember VALUES
    ('dl000000-0000-0000-0000-000000000002', 'u0000000-0000-0000-0000-000000000004'),
    ('dl000000-0000-0000-0000-000000000002', 'u0000000-0000-0000-0000-000000000008'),
    ('dl000000-0000-0000-0000-000000000002', 'u0000000-0000-0000-0000-000000000009');
