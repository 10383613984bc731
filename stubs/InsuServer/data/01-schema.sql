-- Part of the InsuServer stand-in (not the real databases): the tables it keeps.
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

-- Centre visits, fees and directory
CREATE TABLE center_visit (id INTEGER PRIMARY KEY AUTOINCREMENT, mdtrt_id TEXT UNIQUE, psn_no TEXT, visit_type TEXT, insutype TEXT, med_type TEXT, begntime TEXT, endtime TEXT, ipt_otp_no TEXT, dise_codg TEXT, dise_name TEXT, insuplc_admdvs TEXT, state TEXT);
CREATE TABLE center_fee (mdtrt_id TEXT, feedetl_sn TEXT, chrg_bchno TEXT, med_list_codg TEXT, medins_list_codg TEXT, fee_ocur_time TEXT, cnt REAL, pric REAL, det_item_fee_sumamt REAL, chrgitm_lv TEXT, med_chrgitm_type TEXT, selfpay_prop REAL, pric_uplmt_amt REAL, fulamt_ownpay_amt REAL, overlmt_amt REAL, preselfpay_amt REAL, inscp_scp_amt REAL, PRIMARY KEY (mdtrt_id, feedetl_sn));
CREATE TABLE center_directory (med_list_codg TEXT, name TEXT, list_type TEXT, chrgitm_lv TEXT, med_chrgitm_type TEXT, selfpay_prop REAL, pric_uplmt_amt REAL, begndate TEXT, enddate TEXT);

-- HIS diagnoses, fees and the insurance registration it keeps
CREATE TABLE his_diagnosis (AdmID INTEGER, diag_type TEXT, diaTypeCode TEXT, maindiag_flag TEXT, diag_srt_no INTEGER, diag_code TEXT, diag_name TEXT, diag_dept TEXT, dise_dor_no TEXT, dise_dor_name TEXT, diag_time TEXT);
CREATE TABLE his_fee (AdmID INTEGER, FeeID TEXT, HisCode TEXT, ItemName TEXT, Price REAL, Qty REAL, Amount REAL, FeeTime TEXT, DeptCode TEXT, DeptName TEXT, DoctorCode TEXT, DoctorName TEXT, ValidFlag TEXT, OrderNo TEXT);
CREATE TABLE his_insu_reg (AdmID INTEGER PRIMARY KEY, MdtrtID TEXT, PsnNo TEXT, InsuType TEXT, MedType TEXT, RegTime TEXT);

-- Insurance platform: registrations, patient insurance info, audit copies, fees, mappings
CREATE TABLE BS_MedInsuRegisterInfo (ID INTEGER PRIMARY KEY AUTOINCREMENT, Hospital_Dr TEXT, Interface_Dr TEXT, Adm_Dr TEXT, Type INTEGER, MdtrtID TEXT, PersonalNO TEXT, PatientName TEXT, MedicalType TEXT, InsuType TEXT, CertificateType TEXT, CertificateNO TEXT, InsuranceAreaCode TEXT, ExpContent TEXT, DiseasecCode TEXT, DiseasecName TEXT, ValidFlag INTEGER, RegState INTEGER, RegTime TEXT);
CREATE TABLE MI_PatCurInsuInfo (ID INTEGER PRIMARY KEY AUTOINCREMENT, Hospital_Dr TEXT, Adm_Dr TEXT, PersonalNO TEXT, BaseInfo TEXT, InsuInfo TEXT, IdInfo TEXT);
CREATE TABLE MI_PatFullInsuInfo (PersonalNO TEXT PRIMARY KEY, FullInfo TEXT, UpdateTime TEXT);
CREATE TABLE BS_DischargeAudit (ID INTEGER PRIMARY KEY AUTOINCREMENT, Hospital_Dr TEXT, Adm_Dr TEXT, AuditType INTEGER, RegType INTEGER, Flag INTEGER, MdtrtID TEXT, Content TEXT);
CREATE TABLE BS_MedInsuFeeDetail (ID INTEGER PRIMARY KEY AUTOINCREMENT, Hospital_Dr TEXT, Adm_Dr TEXT, MdtrtID TEXT, PersonalNO TEXT, feedetl_sn TEXT, med_list_codg TEXT, medins_list_codg TEXT, fee_ocur_time TEXT, cnt REAL, pric REAL, det_item_fee_sumamt REAL, chrgitm_lv TEXT, fulamt_ownpay_amt REAL, overlmt_amt REAL, preselfpay_amt REAL, inscp_scp_amt REAL);
CREATE TABLE HB_MedInsuMapRelation (ID INTEGER PRIMARY KEY AUTOINCREMENT, Hospital_Dr TEXT, Interface_Dr TEXT, HisType INTEGER, HisCode TEXT, HisDesc TEXT, InsuCode TEXT, InsuDesc TEXT, UploadFlag INTEGER DEFAULT 0);

-- Centre settlements
CREATE TABLE center_setl (setl_id TEXT PRIMARY KEY, mdtrt_id TEXT, psn_no TEXT, state TEXT, setl_time TEXT, setlinfo TEXT, setldetail TEXT);

-- HIS settlements
CREATE TABLE his_presettlement (AdmID TEXT, BillID TEXT, RecordID TEXT, SetlInfo TEXT, UpdateTime TEXT);
CREATE TABLE his_settlement (ID INTEGER PRIMARY KEY AUTOINCREMENT, AdmID TEXT, SetlID TEXT, InvoiceNo TEXT, Sumamt REAL, FundPay REAL, AcctPay REAL, CashPay REAL, State TEXT, SetlTime TEXT);

-- Insurance platform settlements
CREATE TABLE BS_MedInsuSettlement (ID INTEGER PRIMARY KEY AUTOINCREMENT, Hospital_Dr INTEGER, Interface_Dr INTEGER, Adm_Dr TEXT, BillType INTEGER, ValidFlag INTEGER, SettlementID TEXT, MdtrtID TEXT, PersonalNO TEXT, PatientName TEXT, CertificateNO TEXT, insuplc_admdvs TEXT, InsuType TEXT, MedicalType TEXT, Sumamt REAL, FundPaySumamt REAL, AcctPay REAL, PsnCashPay REAL, FullOwnPayAmount REAL, OverLimitAmount REAL, PreSelfPayAmount REAL, InScopeAmount REAL, Balance REAL, SettlementTime TEXT, Content TEXT);
CREATE TABLE BS_MedInsuSettlementDetail (ID INTEGER PRIMARY KEY AUTOINCREMENT, Hospital_Dr INTEGER, SettlementID TEXT, fund_pay_type TEXT, fund_pay_type_name TEXT, inscp_scp_amt REAL, fund_payamt REAL);

-- Centre pre- and in-process analysis warnings
CREATE TABLE center_warn (id INTEGER PRIMARY KEY AUTOINCREMENT, jr_id TEXT, mdtrt_id TEXT, psn_no TEXT, trig_scen TEXT, rule_name TEXT, vola_cont TEXT, vola_amt REAL, state TEXT, dspo_way TEXT, dspo_way_rea TEXT);

-- Centre directory files served for download, and the mappings uploaded to it
CREATE TABLE center_dir_file (trade TEXT, ver TEXT, filename TEXT, data_cnt INTEGER);
CREATE TABLE center_map_upload (fixmedins_code TEXT, fixmedins_hilist_id TEXT, fixmedins_hilist_name TEXT, list_type TEXT, med_list_codg TEXT, begndate TEXT, enddate TEXT, PRIMARY KEY (fixmedins_code, fixmedins_hilist_id, list_type));

-- Insurance platform: the downloaded centre directory, the HIS items, the interface catalogue
CREATE TABLE HB_CenterDirectory (HisType INTEGER, Code TEXT, Name TEXT, ListType TEXT, ChargeItemLevel TEXT, ChargeItemType TEXT, CeilingPrice REAL, StartDate TEXT, EndDate TEXT, ApprovalNO TEXT, VersionNO TEXT, PRIMARY KEY (HisType, Code));
CREATE TABLE HB_HisDirectory (Hospital_Dr TEXT, HisType INTEGER, Code TEXT, ItemDesc TEXT, ApprovalNO TEXT, Price REAL);
CREATE TABLE HB_InsuInterface (Hospital_Dr TEXT, Interface_Dr TEXT, InsuCurrencyCataLogue INTEGER);

-- Centre self-pay fee details
CREATE TABLE center_selfpay_fee (fixmedins_mdtrt_id TEXT, feedetl_sn TEXT, det_item_fee_sumamt REAL);
