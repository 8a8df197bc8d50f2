DROP TABLE IF EXISTS temp.object_counts;
CREATE TEMP TABLE object_counts AS SELECT type, count(*) AS objects FROM sys_objects GROUP BY type;
GO
SELECT type, objects FROM object_counts ORDER BY type
