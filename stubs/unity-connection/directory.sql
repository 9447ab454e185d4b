-- STAND-IN for the directory database (unitydirdb) of a Cisco Unity Connection server, which
-- can't be had here: the tables, views, functions and stored procedures that Bulk User Delete
-- reads and calls (shared/unity-connection-objects.md), on PostgreSQL. Object ids are GUID-like text.
-- Procedures take text parameters (the ODBC stand-in sends every value as text) and convert them.

CREATE VIEW vw_serverversion AS SELECT '12.5.1.11900-69'::text AS version;

CREATE FUNCTION fn_tolower(text) RETURNS text LANGUAGE sql IMMUTABLE AS 'SELECT lower($1)';

CREATE TABLE tbl_cos (objectid text PRIMARY KEY, displayname text NOT NULL);
CREATE TABLE tbl_mediaswitch (objectid text PRIMARY KEY, displayname text NOT NULL);
CREATE TABLE tbl_partition (objectid text PRIMARY KEY, name text NOT NULL);
CREATE VIEW vw_cos AS SELECT * FROM tbl_cos;
CREATE VIEW vw_mediaswitch AS SELECT * FROM tbl_mediaswitch;
CREATE VIEW vw_partition AS SELECT * FROM tbl_partition;

-- handlers: call handlers (a user's own is its primary one), interview and directory handlers
CREATE TABLE tbl_handler (objectid text PRIMARY KEY, displayname text);
CREATE TABLE tbl_callaction (objectid text PRIMARY KEY, action smallint NOT NULL DEFAULT 2, targethandlerobjectid text);
CREATE TABLE tbl_callhandler (
    objectid text PRIMARY KEY REFERENCES tbl_handler ON DELETE CASCADE,
    istemplate smallint NOT NULL DEFAULT 0,
    isprimary smallint NOT NULL DEFAULT 0,
    aftermessagecallactionobjectid text,
    recipient_globaluserobjectid text,
    recipient_subscriberobjectid text);
CREATE TABLE tbl_menuentry (
    objectid text PRIMARY KEY,
    callhandlerobjectid text NOT NULL REFERENCES tbl_callhandler ON DELETE CASCADE,
    touchtonekey text NOT NULL,
    action smallint NOT NULL DEFAULT 0,
    callactionobjectid text,
    UNIQUE (callhandlerobjectid, touchtonekey));
CREATE VIEW vw_menuentry AS SELECT * FROM tbl_menuentry;
CREATE TABLE tbl_alternatecontactnumber (
    objectid text PRIMARY KEY,
    displayname text,
    transfernumber text,
    menuentryobjectid text NOT NULL REFERENCES tbl_menuentry ON DELETE CASCADE);
CREATE VIEW vw_alternatecontactnumber AS SELECT * FROM tbl_alternatecontactnumber;
CREATE TABLE tbl_greeting (
    callhandlerobjectid text NOT NULL REFERENCES tbl_callhandler ON DELETE CASCADE,
    greetingtype text NOT NULL,
    playwhat smallint NOT NULL DEFAULT 0,
    expired smallint NOT NULL DEFAULT 0,
    aftergreetingcallactionobjectid text,
    PRIMARY KEY (callhandlerobjectid, greetingtype));
CREATE VIEW vw_greeting AS SELECT * FROM tbl_greeting;
CREATE TABLE tbl_streamfile (objectid text PRIMARY KEY, filename text NOT NULL UNIQUE);
CREATE VIEW vw_streamfile AS SELECT * FROM tbl_streamfile;
CREATE TABLE tbl_greetingstreamfile (
    callhandlerobjectid text NOT NULL,
    greetingtype text NOT NULL,
    languagecode integer NOT NULL,
    streamfile text NOT NULL,
    PRIMARY KEY (callhandlerobjectid, greetingtype, languagecode),
    FOREIGN KEY (callhandlerobjectid, greetingtype) REFERENCES tbl_greeting ON DELETE CASCADE);
CREATE VIEW vw_greetingstreamfile AS SELECT * FROM tbl_greetingstreamfile;
CREATE TABLE tbl_interviewhandler (
    objectid text PRIMARY KEY REFERENCES tbl_handler ON DELETE CASCADE,
    aftermessagecallactionobjectid text,
    recipient_globaluserobjectid text,
    recipient_subscriberobjectid text);
CREATE TABLE tbl_directoryhandler (
    objectid text PRIMARY KEY REFERENCES tbl_handler ON DELETE CASCADE,
    exitcallactionobjectid text,
    noinputcallactionobjectid text,
    noselectioncallactionobjectid text,
    zerocallactionobjectid text);
CREATE TABLE tbl_routingrule (objectid text PRIMARY KEY, displayname text, route_targethandlerobjectid text, type smallint NOT NULL);
CREATE VIEW vw_routingrule AS SELECT * FROM tbl_routingrule;

-- users (and user templates, whose primary call handler is a template)
CREATE TABLE tbl_user (
    objectid text PRIMARY KEY,
    alias text NOT NULL UNIQUE,
    firstname text,
    lastname text,
    displayname text,
    undeletable smallint NOT NULL DEFAULT 0,
    ldaptype smallint NOT NULL DEFAULT 0,
    ldapccmuserid text,
    voicename text);
CREATE TABLE tbl_usersubscriber (
    objectid text PRIMARY KEY REFERENCES tbl_user ON DELETE CASCADE,
    callhandlerobjectid text NOT NULL REFERENCES tbl_callhandler,
    exitcallactionobjectid text,
    cosobjectid text REFERENCES tbl_cos,
    mediaswitchobjectid text REFERENCES tbl_mediaswitch,
    locationobjectid text,
    isvmenrolled smallint NOT NULL DEFAULT 1);
CREATE TABLE tbl_dtmfaccessid (
    objectid text PRIMARY KEY,
    displayname text,
    dtmfaccessid text NOT NULL,
    parent_subscriberobjectid text NOT NULL REFERENCES tbl_user ON DELETE CASCADE,
    partitionobjectid text REFERENCES tbl_partition,
    idindex smallint NOT NULL DEFAULT 0);
CREATE VIEW vw_dtmfaccessid AS SELECT * FROM tbl_dtmfaccessid;
CREATE VIEW vw_subscriber AS
    SELECT u.objectid, u.alias, u.firstname, u.lastname, u.displayname, d.dtmfaccessid, s.callhandlerobjectid, s.locationobjectid,
           s.cosobjectid, s.mediaswitchobjectid, d.partitionobjectid, u.undeletable, u.ldaptype, u.ldapccmuserid, u.voicename, s.isvmenrolled
    FROM tbl_user u
    JOIN tbl_usersubscriber s ON s.objectid = u.objectid
    JOIN tbl_callhandler c ON c.objectid = s.callhandlerobjectid AND c.istemplate = 0
    LEFT JOIN tbl_dtmfaccessid d ON d.parent_subscriberobjectid = u.objectid AND d.idindex = 0;
CREATE TABLE tbl_policy (objectid text PRIMARY KEY, targethandlerobjectid text NOT NULL, userobjectid text NOT NULL);
CREATE TABLE tbl_smppprovider (objectid text PRIMARY KEY, textname text, owner_subscriberobjectid text);
CREATE TABLE tbl_personalrulecaller (
    objectid text PRIMARY KEY,
    subscriberobjectid text NOT NULL REFERENCES tbl_user ON DELETE CASCADE,
    callerglobaluserobjectid text,
    calleruserobjectid text);
CREATE TABLE tbl_notificationmwi (
    objectid text PRIMARY KEY, displayname text, mwiextension text,
    subscriberobjectid text NOT NULL REFERENCES tbl_user ON DELETE CASCADE);
CREATE VIEW vw_notificationmwi AS SELECT * FROM tbl_notificationmwi;
CREATE TABLE tbl_alternatename (
    objectid text PRIMARY KEY, firstname text, lastname text,
    userobjectid text NOT NULL REFERENCES tbl_user ON DELETE CASCADE);
CREATE VIEW vw_alternatename AS SELECT * FROM tbl_alternatename;
CREATE TABLE tbl_notificationdevice (
    objectid text PRIMARY KEY, devicename text NOT NULL, active smallint NOT NULL DEFAULT 0,
    subscriberobjectid text NOT NULL REFERENCES tbl_user ON DELETE CASCADE);
CREATE VIEW vw_notificationdevice AS SELECT * FROM tbl_notificationdevice;
CREATE TABLE tbl_personalgroup (
    objectid text PRIMARY KEY, displayname text,
    userobjectid text NOT NULL REFERENCES tbl_user ON DELETE CASCADE);
CREATE VIEW vw_personalgroup AS SELECT * FROM tbl_personalgroup;
CREATE TABLE tbl_credential (
    userobjectid text NOT NULL REFERENCES tbl_user ON DELETE CASCADE,
    credentialtype smallint NOT NULL,
    credentials text,
    credmustchange smallint NOT NULL DEFAULT 0,
    PRIMARY KEY (userobjectid, credentialtype));
CREATE TABLE tbl_distributionlist (objectid text PRIMARY KEY, displayname text NOT NULL, alias text, dtmfaccessid text);
CREATE VIEW vw_distributionlist AS SELECT * FROM tbl_distributionlist;
CREATE TABLE tbl_distributionlistmember (
    distributionlistobjectid text NOT NULL REFERENCES tbl_distributionlist ON DELETE CASCADE,
    memberuserobjectid text NOT NULL REFERENCES tbl_user ON DELETE CASCADE,
    PRIMARY KEY (distributionlistobjectid, memberuserobjectid));
CREATE VIEW vw_distributionlistmember AS SELECT * FROM tbl_distributionlistmember;
CREATE TABLE tbl_mailboxstore (objectid text PRIMARY KEY, maildatabase text NOT NULL);
CREATE VIEW vw_mailboxstoremap AS SELECT * FROM tbl_mailboxstore;
CREATE TABLE tbl_mailbox (
    mailboxid text PRIMARY KEY,
    mailboxstoreobjectid text NOT NULL REFERENCES tbl_mailboxstore,
    userobjectid text NOT NULL REFERENCES tbl_user ON DELETE CASCADE);
CREATE VIEW vw_mailboxmap AS SELECT * FROM tbl_mailbox;
CREATE TABLE tbl_notifyq (
    objectid serial PRIMARY KEY, action smallint NOT NULL,
    subscriberobjectid text NOT NULL REFERENCES tbl_user ON DELETE CASCADE,
    queuedat timestamp NOT NULL DEFAULT now());

-- deletes the row of ptable with that object id, or fails as the server does
CREATE FUNCTION csp_deleteobject(ptable text, pobjectid text, pcaller text) RETURNS void LANGUAGE plpgsql AS $$
DECLARE
    vcount integer;
BEGIN
    EXECUTE format('DELETE FROM %I WHERE objectid = $1', ptable) USING pobjectid;
    GET DIAGNOSTICS vcount = ROW_COUNT;
    IF vcount = 0 THEN
        RAISE EXCEPTION '%: no object with ObjectId=%', pcaller, pobjectid;
    END IF;
END $$;

CREATE FUNCTION csp_alternatecontactnumberdelete(pobjectid text) RETURNS void LANGUAGE sql AS
    $$ SELECT csp_deleteobject('tbl_alternatecontactnumber', pobjectid, 'csp_alternatecontactnumberdelete') $$;
CREATE FUNCTION csp_dtmfaccessiddelete(pobjectid text) RETURNS void LANGUAGE sql AS
    $$ SELECT csp_deleteobject('tbl_dtmfaccessid', pobjectid, 'csp_dtmfaccessiddelete') $$;
CREATE FUNCTION csp_notificationmwidelete(pobjectid text) RETURNS void LANGUAGE sql AS
    $$ SELECT csp_deleteobject('tbl_notificationmwi', pobjectid, 'csp_notificationmwidelete') $$;
CREATE FUNCTION csp_alternatenamedelete(pobjectid text) RETURNS void LANGUAGE sql AS
    $$ SELECT csp_deleteobject('tbl_alternatename', pobjectid, 'csp_alternatenamedelete') $$;
CREATE FUNCTION csp_streamfiledelete(pobjectid text) RETURNS void LANGUAGE sql AS
    $$ SELECT csp_deleteobject('tbl_streamfile', pobjectid, 'csp_streamfiledelete') $$;
CREATE FUNCTION csp_personalgroupdelete(pobjectid text) RETURNS void LANGUAGE sql AS
    $$ SELECT csp_deleteobject('tbl_personalgroup', pobjectid, 'csp_personalgroupdelete') $$;

CREATE FUNCTION csp_menuentrymodify(pcallhandlerobjectid text, ptouchtonekey text, paction text) RETURNS void LANGUAGE plpgsql AS $$
BEGIN
    UPDATE tbl_menuentry SET action = paction::smallint WHERE callhandlerobjectid = pcallhandlerobjectid AND touchtonekey = ptouchtonekey;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'csp_menuentrymodify: no menu entry % for CallHandlerObjectId=%', ptouchtonekey, pcallhandlerobjectid;
    END IF;
END $$;

CREATE FUNCTION csp_greetingmodify(pcallhandlerobjectid text, pgreetingtype text, pplaywhat text DEFAULT NULL, pexpired text DEFAULT NULL)
RETURNS void LANGUAGE plpgsql AS $$
BEGIN
    UPDATE tbl_greeting SET playwhat = coalesce(pplaywhat::smallint, playwhat), expired = coalesce(pexpired::smallint, expired)
    WHERE callhandlerobjectid = pcallhandlerobjectid AND greetingtype = pgreetingtype;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'csp_greetingmodify: no % greeting for CallHandlerObjectId=%', pgreetingtype, pcallhandlerobjectid;
    END IF;
END $$;

CREATE FUNCTION csp_greetingstreamfiledelete(pcallhandlerobjectid text, pgreetingtype text, planguagecode text) RETURNS void LANGUAGE plpgsql AS $$
DECLARE
    vstreamfile text;
BEGIN
    DELETE FROM tbl_greetingstreamfile
    WHERE callhandlerobjectid = pcallhandlerobjectid AND greetingtype = pgreetingtype AND languagecode = planguagecode::integer
    RETURNING streamfile INTO vstreamfile;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'csp_greetingstreamfiledelete: no % greeting recording for CallHandlerObjectId=%', pgreetingtype, pcallhandlerobjectid;
    END IF;
    DELETE FROM tbl_streamfile WHERE objectid = vstreamfile;
END $$;

-- the text 'NULL' clears the voice name; a parameter left out changes nothing
CREATE FUNCTION csp_usermodify(pobjectid text, pvoicename text DEFAULT NULL) RETURNS void LANGUAGE plpgsql AS $$
BEGIN
    UPDATE tbl_user SET voicename = CASE WHEN pvoicename IS NULL THEN voicename WHEN upper(pvoicename) = 'NULL' THEN NULL ELSE pvoicename END
    WHERE objectid = pobjectid;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'csp_usermodify: no user with ObjectId=%', pobjectid;
    END IF;
END $$;

CREATE FUNCTION csp_subscribermodify(pobjectid text, pisvmenrolled text DEFAULT NULL) RETURNS void LANGUAGE plpgsql AS $$
BEGIN
    UPDATE tbl_usersubscriber SET isvmenrolled = coalesce(pisvmenrolled::smallint, isvmenrolled) WHERE objectid = pobjectid;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'csp_subscribermodify: no subscriber with ObjectId=%', pobjectid;
    END IF;
END $$;

CREATE FUNCTION csp_notificationdeviceactivate(pobjectid text, pactive text, pcaller text) RETURNS void LANGUAGE plpgsql AS $$
BEGIN
    UPDATE tbl_notificationdevice SET active = pactive::smallint WHERE objectid = pobjectid;
    IF NOT FOUND THEN
        RAISE EXCEPTION '%: no notification device with ObjectId=%', pcaller, pobjectid;
    END IF;
END $$;

CREATE FUNCTION csp_notificationdevicepagermodify(pobjectid text, pactive text) RETURNS void LANGUAGE sql AS
    $$ SELECT csp_notificationdeviceactivate(pobjectid, pactive, 'csp_notificationdevicepagermodify') $$;
CREATE FUNCTION csp_notificationdevicesmtpmodify(pobjectid text, pactive text) RETURNS void LANGUAGE sql AS
    $$ SELECT csp_notificationdeviceactivate(pobjectid, pactive, 'csp_notificationdevicesmtpmodify') $$;
CREATE FUNCTION csp_notificationdevicehtmlmodify(pobjectid text, pactive text) RETURNS void LANGUAGE sql AS
    $$ SELECT csp_notificationdeviceactivate(pobjectid, pactive, 'csp_notificationdevicehtmlmodify') $$;
CREATE FUNCTION csp_notificationdeviceconversationmodify(pobjectid text, pactive text) RETURNS void LANGUAGE sql AS
    $$ SELECT csp_notificationdeviceactivate(pobjectid, pactive, 'csp_notificationdeviceconversationmodify') $$;

-- credential type 3 is the web password, 4 the phone PIN
CREATE FUNCTION csp_credentialmodify(pcredentialtype text, puserobjectid text, pcredmustchange text DEFAULT NULL, pstrcredentials text DEFAULT NULL)
RETURNS void LANGUAGE plpgsql AS $$
BEGIN
    UPDATE tbl_credential SET credmustchange = coalesce(pcredmustchange::smallint, credmustchange), credentials = coalesce(pstrcredentials, credentials)
    WHERE userobjectid = puserobjectid AND credentialtype = pcredentialtype::smallint;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'csp_credentialmodify: no credential of type % for UserObjectId=%', pcredentialtype, puserobjectid;
    END IF;
END $$;

CREATE FUNCTION csp_notifyqcreate(paction text, psubscriberobjectid text) RETURNS void LANGUAGE sql AS
    $$ INSERT INTO tbl_notifyq (action, subscriberobjectid) VALUES (paction::smallint, psubscriberobjectid) $$;

-- deletes a user with what it owns; what other objects held of it now points at the replacement user
CREATE FUNCTION csp_subscriberdelete(pobjectid text, preplacementsubscriberobjectid text) RETURNS void LANGUAGE plpgsql AS $$
DECLARE
    vhandler text;
    vreplacementhandler text;
    vundeletable smallint;
BEGIN
    SELECT callhandlerobjectid, undeletable INTO vhandler, vundeletable FROM vw_subscriber WHERE objectid = pobjectid;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'csp_subscriberdelete: no user with ObjectId=%', pobjectid;
    END IF;
    IF vundeletable = 1 THEN
        RAISE EXCEPTION 'csp_subscriberdelete: user with ObjectId=% cannot be deleted', pobjectid;
    END IF;
    SELECT callhandlerobjectid INTO vreplacementhandler FROM vw_subscriber WHERE objectid = preplacementsubscriberobjectid AND objectid <> pobjectid;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'csp_subscriberdelete: no replacement user with ObjectId=%', preplacementsubscriberobjectid;
    END IF;

    UPDATE tbl_callaction SET targethandlerobjectid = vreplacementhandler WHERE targethandlerobjectid = vhandler;
    UPDATE tbl_routingrule SET route_targethandlerobjectid = vreplacementhandler WHERE route_targethandlerobjectid = vhandler;
    UPDATE tbl_callhandler SET recipient_globaluserobjectid = preplacementsubscriberobjectid WHERE recipient_globaluserobjectid = pobjectid;
    UPDATE tbl_callhandler SET recipient_subscriberobjectid = preplacementsubscriberobjectid WHERE recipient_subscriberobjectid = pobjectid;
    UPDATE tbl_interviewhandler SET recipient_globaluserobjectid = preplacementsubscriberobjectid WHERE recipient_globaluserobjectid = pobjectid;
    UPDATE tbl_interviewhandler SET recipient_subscriberobjectid = preplacementsubscriberobjectid WHERE recipient_subscriberobjectid = pobjectid;
    UPDATE tbl_policy SET userobjectid = preplacementsubscriberobjectid WHERE userobjectid = pobjectid;
    UPDATE tbl_smppprovider SET owner_subscriberobjectid = preplacementsubscriberobjectid WHERE owner_subscriberobjectid = pobjectid;
    UPDATE tbl_personalrulecaller SET callerglobaluserobjectid = preplacementsubscriberobjectid WHERE callerglobaluserobjectid = pobjectid;
    UPDATE tbl_personalrulecaller SET calleruserobjectid = preplacementsubscriberobjectid WHERE calleruserobjectid = pobjectid;

    -- the user's own call actions, recordings, user record (and so its extensions, devices, lists...) and call handler
    DELETE FROM tbl_callaction WHERE objectid IN (
        SELECT callactionobjectid FROM tbl_menuentry WHERE callhandlerobjectid = vhandler
        UNION SELECT aftergreetingcallactionobjectid FROM tbl_greeting WHERE callhandlerobjectid = vhandler
        UNION SELECT aftermessagecallactionobjectid FROM tbl_callhandler WHERE objectid = vhandler
        UNION SELECT exitcallactionobjectid FROM tbl_usersubscriber WHERE objectid = pobjectid);
    DELETE FROM tbl_streamfile WHERE filename = (SELECT voicename FROM tbl_user WHERE objectid = pobjectid)
        OR objectid IN (SELECT streamfile FROM tbl_greetingstreamfile WHERE callhandlerobjectid = vhandler);
    DELETE FROM tbl_user WHERE objectid = pobjectid;
    DELETE FROM tbl_handler WHERE objectid = vhandler;
END $$;
