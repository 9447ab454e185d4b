-- STAND-IN for a mailbox store database (unitymbxdb1) of a Cisco Unity Connection server, which
-- can't be had here: the folders and messages that Bulk User Delete's reset empties, on PostgreSQL.

CREATE TABLE tbl_folder (
    folderobjectid text PRIMARY KEY,
    mailboxobjectid text NOT NULL,
    foldername text NOT NULL DEFAULT 'inbox',
    unseenurgvoicecnt integer NOT NULL DEFAULT 0, unseenvoicecnt integer NOT NULL DEFAULT 0,
    untouchedurgvoicecnt integer NOT NULL DEFAULT 0, untouchedvoicecnt integer NOT NULL DEFAULT 0,
    unseenurgfaxcnt integer NOT NULL DEFAULT 0, unseenfaxcnt integer NOT NULL DEFAULT 0,
    unseenurgemailcnt integer NOT NULL DEFAULT 0, unseenemailcnt integer NOT NULL DEFAULT 0,
    seenurgvoicecnt integer NOT NULL DEFAULT 0, seenvoicecnt integer NOT NULL DEFAULT 0,
    seenurgfaxcnt integer NOT NULL DEFAULT 0, seenfaxcnt integer NOT NULL DEFAULT 0,
    seenurgemailcnt integer NOT NULL DEFAULT 0, seenemailcnt integer NOT NULL DEFAULT 0,
    urgdispatchcnt integer NOT NULL DEFAULT 0, dispatchcnt integer NOT NULL DEFAULT 0,
    nonnotifiedcnt integer NOT NULL DEFAULT 0);
CREATE VIEW vw_folder AS SELECT folderobjectid, mailboxobjectid, foldername FROM tbl_folder;
CREATE TABLE tbl_folderitem (
    objectid text PRIMARY KEY,
    folderobjectid text NOT NULL REFERENCES tbl_folder,
    mailboxobjectid text NOT NULL,
    subject text,
    deleted smallint NOT NULL DEFAULT 0);

-- removes the items of the folder that are marked deleted
CREATE FUNCTION csp_folderpurge(pauditname text, pfolderobjectid text) RETURNS void LANGUAGE plpgsql AS $$
BEGIN
    PERFORM 1 FROM tbl_folder WHERE folderobjectid = pfolderobjectid;
    IF NOT FOUND THEN
        RAISE EXCEPTION 'csp_folderpurge: no folder with FolderObjectId=%', pfolderobjectid;
    END IF;
    DELETE FROM tbl_folderitem WHERE folderobjectid = pfolderobjectid AND deleted = 1;
END $$;
