SELECT c.object_id, c.column_id, c.name, c.type_name
FROM sys_columns c
JOIN sys_objects o ON o.object_id = c.object_id
JOIN sys_schemas s ON s.schema_id = o.schema_id
ORDER BY c.object_id, c.column_id
