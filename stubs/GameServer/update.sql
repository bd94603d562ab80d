-- Diary content update of the game server stand-in: one new entry after the last one of the game's bundled
-- database, in its season and on its date, in each language's table (in English). Its pictures are served by the stand-in under /files/.
INSERT INTO english (did, groupid, subject, message, attachment, dateofentry)
SELECT did + 1, groupid, 'A page sent later', '[p]The update brought one more page.[/p]
[p]Two pictures came with it.[/p]', '{base}files/e1.png {base}files/e2.png', dateofentry
FROM english ORDER BY did DESC LIMIT 1;
INSERT INTO spanish SELECT * FROM english WHERE did = (SELECT MAX(did) FROM english);
INSERT INTO portuguese SELECT * FROM english WHERE did = (SELECT MAX(did) FROM english);
INSERT INTO german SELECT * FROM english WHERE did = (SELECT MAX(did) FROM english);
