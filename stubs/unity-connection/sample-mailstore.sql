-- Sample data for the STAND-IN mailbox store (unitymbxdb1): an inbox for each sample user's
-- mailbox, with messages for jdoe (mailbox 3) and bwayne (mailbox 4).
INSERT INTO tbl_folder (folderobjectid, mailboxobjectid)
    SELECT format('fld00000-0000-0000-0000-%s', lpad(n::text, 12, '0')), format('mbx00000-0000-0000-0000-%s', lpad(n::text, 12, '0'))
    FROM generate_series(1, 13) AS n;
UPDATE tbl_folder SET unseenvoicecnt = 2, seenvoicecnt = 1, nonnotifiedcnt = 1 WHERE mailboxobjectid = 'mbx00000-0000-0000-0000-000000000003';
UPDATE tbl_folder SET unseenurgvoicecnt = 1, unseenvoicecnt = 1 WHERE mailboxobjectid = 'mbx00000-0000-0000-0000-000000000004';
INSERT INTO tbl_folderitem (objectid, folderobjectid, mailboxobjectid, subject) VALUES
    ('msg00000-0000-0000-0001-000000000003', 'fld00000-0000-0000-0000-000000000003', 'mbx00000-0000-0000-0000-000000000003', 'Message from 1003'),
    ('msg00000-0000-0000-0002-000000000003', 'fld00000-0000-0000-0000-000000000003', 'mbx00000-0000-0000-0000-000000000003', 'Message from 5551234'),
    ('msg00000-0000-0000-0003-000000000003', 'fld00000-0000-0000-0000-000000000003', 'mbx00000-0000-0000-0000-000000000003', 'Message from 1007'),
    ('msg00000-0000-0000-0001-000000000004', 'fld00000-0000-0000-0000-000000000004', 'mbx00000-0000-0000-0000-000000000004', 'Message from 1002'),
    ('msg00000-0000-0000-0002-000000000004', 'fld00000-0000-0000-0000-000000000004', 'mbx00000-0000-0000-0000-000000000004', 'Message from 1008');
