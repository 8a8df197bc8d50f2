SELECT schema_id, name FROM sys_schemas ORDER BY schema_id
GO
