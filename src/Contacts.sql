CREATE TABLE Contacts (ContactID int PRIMARY KEY, FirstName text, LastName text, WorkPhone text);
INSERT INTO Contacts VALUES (1, 'Ann', 'Lee', '(000) 555-0101');
INSERT INTO Contacts VALUES (2, 'Bo', 'Chan', '(000) 555-0102');
