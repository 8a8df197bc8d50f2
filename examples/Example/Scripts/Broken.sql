SELECT name FROM sys_missing_catalog
