INSERT INTO center_operator (opter_no, opter_name) VALUES ('demo', '收款员演示'), ('cashier01', '收款员一');
