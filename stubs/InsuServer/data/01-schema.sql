-- Centre tables
CREATE TABLE center_operator (opter_no TEXT PRIMARY KEY, opter_name TEXT);
CREATE TABLE center_sign (id INTEGER PRIMARY KEY AUTOINCREMENT, sign_no TEXT, opter_no TEXT, mac TEXT, sign_time TEXT);

-- Insurance platform tables
CREATE TABLE MI_Iris_SignRecord (ID INTEGER PRIMARY KEY AUTOINCREMENT, Hospital_Dr TEXT, Interface_Dr TEXT, SignNo TEXT, UserCode TEXT, UserName TEXT, Mac TEXT, SignTime TEXT);
