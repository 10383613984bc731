-- Centre tables
CREATE TABLE center_operator (opter_no TEXT PRIMARY KEY, opter_name TEXT);
CREATE TABLE center_sign (id INTEGER PRIMARY KEY AUTOINCREMENT, sign_no TEXT, opter_no TEXT, mac TEXT, sign_time TEXT);

-- Insurance platform tables
CREATE TABLE MI_Iris_SignRecord (ID INTEGER PRIMARY KEY AUTOINCREMENT, Hospital_Dr TEXT, Interface_Dr TEXT, SignNo TEXT, UserCode TEXT, UserName TEXT, Mac TEXT, SignTime TEXT);
CREATE TABLE center_person (psn_no TEXT PRIMARY KEY, psn_cert_type TEXT, certno TEXT UNIQUE, psn_name TEXT, gend TEXT, naty TEXT, brdy TEXT, card_no TEXT, card_sn TEXT);
CREATE TABLE center_insuinfo (psn_no TEXT, insutype TEXT, psn_type TEXT, psn_insu_stas TEXT, psn_insu_date TEXT, paus_insu_date TEXT, balc REAL, cvlserv_flag TEXT, insuplc_admdvs TEXT, emp_name TEXT);
CREATE TABLE center_chronic (psn_no TEXT, opsp_dise_code TEXT, opsp_dise_name TEXT, begndate TEXT, enddate TEXT);
CREATE TABLE center_terminal_card (dev_no TEXT PRIMARY KEY, psn_no TEXT);

-- HIS tables
CREATE TABLE his_admission (AdmID INTEGER PRIMARY KEY, AdmType TEXT, PatName TEXT, CertNo TEXT, Gender TEXT, DeptCode TEXT, DeptName TEXT, BedNo TEXT, DoctorCode TEXT, DoctorName TEXT, AdmDateTime TEXT);

-- Insurance platform dictionaries: (Catalogue, DicType, Code, Name)
CREATE TABLE HB_InsuDictionary (Catalogue INTEGER, DicType TEXT, Code TEXT, Name TEXT);
