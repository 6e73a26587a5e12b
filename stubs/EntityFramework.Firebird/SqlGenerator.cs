// Stand-in for an Entity Framework 6 provider for Firebird (none is served): Firebird 3 SQL for EF's command
// trees. Each relational node becomes a derived table whose columns carry short aliases; values go in as
// parameters; identifiers are quoted. Own code, written from the command trees the suite's LINQ produces.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity.Core.Common.CommandTrees;
using System.Data.Entity.Core.Metadata.Edm;
using System.Linq;
using System.Text;
using FirebirdSql.Data.FirebirdClient;

namespace EntityFramework.Firebird
{
    internal sealed class SqlGenerator
    {
        /// <summary>A SELECT and its columns: the path of each value in the node's row ("u.ACCOUNTNO" in a join) and its alias.</summary>
        private sealed class Rel
        {
            public string Sql;
            public List<KeyValuePair<string, string>> Cols = new List<KeyValuePair<string, string>>();
        }

        private readonly FbCommand _command;
        private readonly Dictionary<string, KeyValuePair<string, Rel>> _scope = new Dictionary<string, KeyValuePair<string, Rel>>();
        private int _aliases;

        public SqlGenerator(FbCommand command)
        {
            _command = command;
        }

        public void Generate(DbCommandTree tree)
        {
            foreach (var p in tree.Parameters)
                _command.Parameters.Add(new FbParameter(p.Key, DbTypeOf(p.Value)));
            if (tree is DbQueryCommandTree query)
            {
                _command.CommandText = Relation(query.Query).Sql;
                return;
            }
            var modification = (DbModificationCommandTree)tree;
            var table = TableName(((DbScanExpression)modification.Target.Expression).Target);
            _scope[modification.Target.VariableName] = new KeyValuePair<string, Rel>(null, null);
            var sql = new StringBuilder();
            switch (tree)
            {
                case DbInsertCommandTree insert:
                    var sets = insert.SetClauses.Cast<DbSetClause>().ToList();
                    sql.Append("INSERT INTO ").Append(table).Append(" (").Append(string.Join(", ", sets.Select(s => Scalar(s.Property))))
                        .Append(") VALUES (").Append(string.Join(", ", sets.Select(s => Scalar(s.Value, true)))).Append(")");
                    Returning(sql, insert.Returning);
                    break;
                case DbUpdateCommandTree update:
                    sql.Append("UPDATE ").Append(table).Append(" SET ")
                        .Append(string.Join(", ", update.SetClauses.Cast<DbSetClause>().Select(s => Scalar(s.Property) + " = " + Scalar(s.Value, true))))
                        .Append(" WHERE ").Append(Scalar(update.Predicate));
                    Returning(sql, update.Returning);
                    break;
                case DbDeleteCommandTree delete:
                    sql.Append("DELETE FROM ").Append(table).Append(" WHERE ").Append(Scalar(delete.Predicate));
                    break;
                default:
                    throw new NotSupportedException(tree.GetType().Name);
            }
            _command.CommandText = sql.ToString();
        }

        private void Returning(StringBuilder sql, DbExpression returning)
        {
            if (returning != null)
                sql.Append(" RETURNING ").Append(string.Join(", ", Expand(returning).Select(c => c.Value)));
        }

        // Relational nodes

        private Rel Relation(DbExpression e)
        {
            switch (e)
            {
                case DbScanExpression scan:
                    var rel = new Rel();
                    foreach (var member in scan.Target.ElementType.Members)
                        rel.Cols.Add(new KeyValuePair<string, string>(member.Name, member.Name));
                    rel.Sql = "SELECT " + string.Join(", ", rel.Cols.Select(c => Quote(c.Key))) + " FROM " + TableName(scan.Target);
                    return rel;
                case DbFilterExpression filter:
                    return Over(filter.Input, (alias, input) => Same("SELECT " + Quote(alias) + ".* FROM (" + input.Sql + ") " + Quote(alias) + " WHERE " + Scalar(filter.Predicate), input));
                case DbProjectExpression project:
                    return Over(project.Input, (alias, input) => Select(Expand(project.Projection), " FROM (" + input.Sql + ") " + Quote(alias)));
                case DbSortExpression sort:
                    return Sorted(sort.Input, sort.SortOrder, null, null);
                case DbSkipExpression skip:
                    return Sorted(skip.Input, skip.SortOrder, null, skip.Count);
                case DbLimitExpression limit:
                    if (limit.Argument is DbSortExpression s)
                        return Sorted(s.Input, s.SortOrder, limit.Limit, null);
                    if (limit.Argument is DbSkipExpression k)
                        return Sorted(k.Input, k.SortOrder, limit.Limit, k.Count);
                    var limited = Relation(limit.Argument);
                    var a = NewAlias();
                    return Same("SELECT FIRST " + Count(limit.Limit) + " " + Quote(a) + ".* FROM (" + limited.Sql + ") " + Quote(a), limited);
                case DbDistinctExpression distinct:
                    var distinctInput = Relation(distinct.Argument);
                    var d = NewAlias();
                    return Same("SELECT DISTINCT " + Quote(d) + ".* FROM (" + distinctInput.Sql + ") " + Quote(d), distinctInput);
                case DbJoinExpression join:
                    return Joined(new[] { join.Left, join.Right }, join.ExpressionKind == DbExpressionKind.InnerJoin ? " INNER JOIN " : join.ExpressionKind == DbExpressionKind.LeftOuterJoin ? " LEFT OUTER JOIN " : " FULL OUTER JOIN ", join.JoinCondition);
                case DbCrossJoinExpression cross:
                    return Joined(cross.Inputs, " CROSS JOIN ", null);
                case DbGroupByExpression group:
                    return Grouped(group);
                case DbNewInstanceExpression rows:
                    // A collection built in the query (EF's single-row table): one SELECT per element from Firebird's one-row table.
                    var result = new Rel();
                    result.Sql = string.Join(" UNION ALL ", rows.Arguments.Select(r =>
                    {
                        var cols = Expand(r).ToList();
                        if (result.Cols.Count == 0)
                            result.Cols = cols.Select((c, i) => new KeyValuePair<string, string>(c.Key, "C" + (i + 1))).ToList();
                        return "SELECT " + string.Join(", ", cols.Select((c, i) => c.Value + " AS " + Quote("C" + (i + 1)))) + " FROM RDB$DATABASE";
                    }));
                    return result;
                default:
                    // Other relational nodes throw here, set operations such as UNION ALL and
                    // EXCEPT among them. The real provider translates those.
                    throw new NotSupportedException("Firebird stand-in provider: " + e.ExpressionKind);
            }
        }

        private Rel Over(DbExpressionBinding binding, Func<string, Rel, Rel> build)
        {
            var input = Relation(binding.Expression);
            var alias = NewAlias();
            _scope[binding.VariableName] = new KeyValuePair<string, Rel>(alias, input);
            return build(alias, input);
        }

        private Rel Sorted(DbExpressionBinding input, IList<DbSortClause> order, DbExpression first, DbExpression skip)
        {
            return Over(input, (alias, rel) => Same("SELECT " + (first != null ? "FIRST " + Count(first) + " " : "") + (skip != null ? "SKIP " + Count(skip) + " " : "")
                + Quote(alias) + ".* FROM (" + rel.Sql + ") " + Quote(alias) + " ORDER BY "
                + string.Join(", ", order.Select(o => Scalar(o.Expression) + (o.Ascending ? " ASC" : " DESC"))), rel));
        }

        private Rel Joined(IList<DbExpressionBinding> inputs, string joinKind, DbExpression condition)
        {
            var from = new StringBuilder();
            var cols = new List<KeyValuePair<string, string>>();
            foreach (var input in inputs)
            {
                var rel = Relation(input.Expression);
                var alias = NewAlias();
                _scope[input.VariableName] = new KeyValuePair<string, Rel>(alias, rel);
                if (from.Length > 0)
                    from.Append(joinKind);
                from.Append("(").Append(rel.Sql).Append(") ").Append(Quote(alias));
                cols.AddRange(rel.Cols.Select(c => new KeyValuePair<string, string>(Path(input.VariableName, c.Key), Quote(alias) + "." + Quote(c.Value))));
            }
            if (condition != null)
                from.Append(" ON ").Append(Scalar(condition));
            return Select(cols, " FROM " + from);
        }

        private Rel Grouped(DbGroupByExpression group)
        {
            var input = Relation(group.Input.Expression);
            var alias = NewAlias();
            _scope[group.Input.VariableName] = _scope[group.Input.GroupVariableName] = new KeyValuePair<string, Rel>(alias, input);
            var names = ((RowType)((CollectionType)group.ResultType.EdmType).TypeUsage.EdmType).Properties;
            var keys = group.Keys.Select(Scalar).ToList();
            var values = keys.Concat(group.Aggregates.Select(Aggregate)).Select((v, i) => new KeyValuePair<string, string>(names[i].Name, v));
            return Select(values, " FROM (" + input.Sql + ") " + Quote(alias) + (keys.Count > 0 ? " GROUP BY " + string.Join(", ", keys) : ""));
        }

        private string Aggregate(DbAggregate aggregate)
        {
            var function = ((DbFunctionAggregate)aggregate).Function.Name.ToUpperInvariant();
            var argument = aggregate.Arguments[0];
            if (function == "BIGCOUNT")
                function = "COUNT";
            if (function == "COUNT" && argument is DbConstantExpression)
                return "COUNT(*)";
            return function + "(" + (((DbFunctionAggregate)aggregate).Distinct ? "DISTINCT " : "") + Scalar(argument, true) + ")";
        }

        private Rel Select(IEnumerable<KeyValuePair<string, string>> values, string from)
        {
            var rel = new Rel();
            var select = new List<string>();
            foreach (var v in values)
            {
                var alias = "C" + (rel.Cols.Count + 1);
                rel.Cols.Add(new KeyValuePair<string, string>(v.Key, alias));
                select.Add(v.Value + " AS " + Quote(alias));
            }
            rel.Sql = "SELECT " + string.Join(", ", select) + from;
            return rel;
        }

        private static Rel Same(string sql, Rel input) => new Rel { Sql = sql, Cols = input.Cols };

        private string NewAlias() => "T" + ++_aliases;

        private static string Path(string prefix, string path) => path.Length == 0 ? prefix : prefix + "." + path;

        /// <summary>The values of an expression as (path, SQL): one for a scalar, every column for a row or entity.</summary>
        private IEnumerable<KeyValuePair<string, string>> Expand(DbExpression e)
        {
            if (e.ResultType.EdmType is PrimitiveType)
                return new[] { new KeyValuePair<string, string>("", Scalar(e)) };
            if (e is DbNewInstanceExpression instance)
            {
                var members = ((StructuralType)e.ResultType.EdmType).Members;
                return instance.Arguments.SelectMany((arg, i) => Expand(arg).Select(c => new KeyValuePair<string, string>(Path(members[i].Name, c.Key), c.Value))).ToList();
            }
            var prefix = Resolve(e, out var alias, out var rel);
            return rel.Cols.Where(c => prefix.Length == 0 || c.Key == prefix || c.Key.StartsWith(prefix + "."))
                .Select(c => new KeyValuePair<string, string>(c.Key.Substring(Math.Min(c.Key.Length, prefix.Length == 0 ? 0 : prefix.Length + 1)), Column(alias, c.Value))).ToList();
        }

        /// <summary>A chain of properties down to a variable: the path below the variable and the variable's table.</summary>
        private string Resolve(DbExpression e, out string alias, out Rel rel)
        {
            var names = new List<string>();
            while (e is DbPropertyExpression p)
            {
                names.Insert(0, p.Property.Name);
                e = p.Instance;
            }
            if (!(e is DbVariableReferenceExpression v))
                throw new NotSupportedException("Firebird stand-in provider: property of " + e.ExpressionKind);
            var scope = _scope[v.VariableName];
            alias = scope.Key;
            rel = scope.Value;
            return string.Join(".", names);
        }

        private static string Column(string alias, string column) => alias == null ? Quote(column) : Quote(alias) + "." + Quote(column);

        // Scalar expressions. "bare" leaves a parameter untyped where its neighbour gives Firebird the type.

        private string Scalar(DbExpression e) => Scalar(e, false);

        private string Scalar(DbExpression e, bool bare)
        {
            switch (e)
            {
                case DbConstantExpression constant:
                    if (constant.Value is bool b)
                        return b ? "TRUE" : "FALSE";
                    var name = "p" + _command.Parameters.Count;
                    _command.Parameters.Add(new FbParameter(name, DbTypeOf(constant.ResultType)) { Value = constant.Value });
                    name = "@" + name;
                    return bare ? name : "CAST(" + name + " AS " + SqlType(constant.ResultType, constant.Value as string) + ")";
                case DbParameterReferenceExpression parameter:
                    return bare ? "@" + parameter.ParameterName : "CAST(@" + parameter.ParameterName + " AS " + SqlType(parameter.ResultType, null) + ")";
                case DbNullExpression _:
                    return bare ? "NULL" : "CAST(NULL AS " + SqlType(e.ResultType, null) + ")";
                case DbPropertyExpression property:
                    var path = Resolve(property, out var alias, out var rel);
                    return rel == null ? Quote(path) : Column(alias, rel.Cols.First(c => c.Key == path).Value);
                case DbComparisonExpression comparison:
                    return "(" + Scalar(comparison.Left, Typed(comparison.Right)) + Operator(comparison.ExpressionKind) + Scalar(comparison.Right, Typed(comparison.Left)) + ")";
                case DbAndExpression and:
                    return "(" + Scalar(and.Left) + " AND " + Scalar(and.Right) + ")";
                case DbOrExpression or:
                    return "(" + Scalar(or.Left) + " OR " + Scalar(or.Right) + ")";
                case DbNotExpression not:
                    return "(NOT " + Scalar(not.Argument) + ")";
                case DbIsNullExpression isNull:
                    return "(" + Scalar(isNull.Argument) + " IS NULL)";
                case DbLikeExpression like:
                    return "(" + Scalar(like.Argument) + " LIKE " + Scalar(like.Pattern, true) + (like.Escape is DbNullExpression ? "" : " ESCAPE " + Scalar(like.Escape, true)) + ")";
                case DbInExpression inList:
                    if (inList.List.Count == 0)
                        return "FALSE";
                    var typed = Typed(inList.Item);
                    return "(" + Scalar(inList.Item) + " IN (" + string.Join(", ", inList.List.Select(i => Scalar(i, typed))) + "))";
                case DbCastExpression cast:
                    return "CAST(" + Scalar(cast.Argument) + " AS " + SqlType(cast.ResultType, null) + ")";
                case DbCaseExpression caseExpression:
                    var sql = new StringBuilder("CASE");
                    for (int i = 0; i < caseExpression.When.Count; i++)
                        sql.Append(" WHEN ").Append(Scalar(caseExpression.When[i])).Append(" THEN ").Append(Scalar(caseExpression.Then[i]));
                    return sql.Append(" ELSE ").Append(Scalar(caseExpression.Else)).Append(" END").ToString();
                case DbArithmeticExpression arithmetic:
                    if (arithmetic.ExpressionKind == DbExpressionKind.UnaryMinus)
                        return "(-" + Scalar(arithmetic.Arguments[0]) + ")";
                    if (arithmetic.ExpressionKind == DbExpressionKind.Modulo)
                        return "MOD(" + Scalar(arithmetic.Arguments[0]) + ", " + Scalar(arithmetic.Arguments[1]) + ")";
                    return "(" + Scalar(arithmetic.Arguments[0]) + Operator(arithmetic.ExpressionKind) + Scalar(arithmetic.Arguments[1]) + ")";
                case DbIsEmptyExpression empty:
                    return "(NOT EXISTS (" + Relation(empty.Argument).Sql + "))";
                case DbElementExpression element:
                    var inner = Relation(element.Argument);
                    var t = NewAlias();
                    return "(SELECT " + Column(t, inner.Cols[0].Value) + " FROM (" + inner.Sql + ") " + Quote(t) + ")";
                case DbFunctionExpression function:
                    return Function(function);
                default:
                    throw new NotSupportedException("Firebird stand-in provider: " + e.ExpressionKind);
            }
        }

        /// <summary>Whether an expression gives Firebird a type, so that a parameter beside it may stay untyped.</summary>
        private static bool Typed(DbExpression e) => !(e is DbConstantExpression || e is DbParameterReferenceExpression || e is DbNullExpression);

        private string Function(DbFunctionExpression f)
        {
            var a = f.Arguments.Select(Scalar).ToList();
            switch (f.Function.Name)
            {
                case "ToUpper": return "UPPER(" + a[0] + ")";
                case "ToLower": return "LOWER(" + a[0] + ")";
                case "Trim": return "TRIM(" + a[0] + ")";
                case "LTrim": return "TRIM(LEADING FROM " + a[0] + ")";
                case "RTrim": return "TRIM(TRAILING FROM " + a[0] + ")";
                case "Length": return "CHAR_LENGTH(" + a[0] + ")";
                case "Concat": return "(" + a[0] + " || " + a[1] + ")";
                case "Contains": return "(POSITION(" + a[1] + " IN " + a[0] + ") > 0)";
                case "StartsWith": return "(" + a[0] + " STARTING WITH " + a[1] + ")";
                case "EndsWith": return "(RIGHT(" + a[0] + ", CHAR_LENGTH(" + a[1] + ")) = " + a[1] + ")";
                case "IndexOf": return "POSITION(" + a[0] + " IN " + a[1] + ")";
                case "Substring": return "SUBSTRING(" + a[0] + " FROM " + a[1] + " FOR " + a[2] + ")";
                // Only these string functions are translated. Every other canonical function, date
                // parts and Abs included, throws here, whereas the real provider translates them.
                default: throw new NotSupportedException("Firebird stand-in provider: function " + f.Function.FullName);
            }
        }

        private static string Operator(DbExpressionKind kind)
        {
            switch (kind)
            {
                case DbExpressionKind.Equals: return " = ";
                case DbExpressionKind.NotEquals: return " <> ";
                case DbExpressionKind.LessThan: return " < ";
                case DbExpressionKind.LessThanOrEquals: return " <= ";
                case DbExpressionKind.GreaterThan: return " > ";
                case DbExpressionKind.GreaterThanOrEquals: return " >= ";
                case DbExpressionKind.Plus: return " + ";
                case DbExpressionKind.Minus: return " - ";
                case DbExpressionKind.Multiply: return " * ";
                case DbExpressionKind.Divide: return " / ";
                default: throw new NotSupportedException("Firebird stand-in provider: " + kind);
            }
        }

        private string Count(DbExpression e) => e is DbConstantExpression c ? Convert.ToInt64(c.Value).ToString() : "(" + Scalar(e, true) + ")";

        private static string TableName(EntitySetBase set)
        {
            var table = set.MetadataProperties.Contains("Table") ? set.MetadataProperties["Table"].Value as string : null;
            return Quote(table ?? set.Name);
        }

        private static string Quote(string name) => "\"" + name.Replace("\"", "\"\"") + "\"";

        private static string SqlType(TypeUsage type, string value)
        {
            switch (((PrimitiveType)type.EdmType).PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.String: return "VARCHAR(" + (value != null ? Math.Max(value.Length, 1) : FbProviderManifest.MaxLength(type) ?? 8191) + ")";
                case PrimitiveTypeKind.Byte:
                case PrimitiveTypeKind.Int16: return "SMALLINT";
                case PrimitiveTypeKind.Int32: return "INTEGER";
                case PrimitiveTypeKind.Int64: return "BIGINT";
                case PrimitiveTypeKind.Single: return "FLOAT";
                case PrimitiveTypeKind.Double: return "DOUBLE PRECISION";
                case PrimitiveTypeKind.Decimal: return "DECIMAL(18, 4)";
                case PrimitiveTypeKind.Boolean: return "BOOLEAN";
                case PrimitiveTypeKind.DateTime: return "TIMESTAMP";
                case PrimitiveTypeKind.Binary: return "BLOB";
                default: throw new NotSupportedException("Firebird stand-in provider: type " + type.EdmType.Name);
            }
        }

        private static DbType DbTypeOf(TypeUsage type)
        {
            switch (((PrimitiveType)type.EdmType).PrimitiveTypeKind)
            {
                case PrimitiveTypeKind.Byte:
                case PrimitiveTypeKind.Int16: return DbType.Int16;
                case PrimitiveTypeKind.Int32: return DbType.Int32;
                case PrimitiveTypeKind.Int64: return DbType.Int64;
                case PrimitiveTypeKind.Single: return DbType.Single;
                case PrimitiveTypeKind.Double: return DbType.Double;
                case PrimitiveTypeKind.Decimal: return DbType.Decimal;
                case PrimitiveTypeKind.Boolean: return DbType.Boolean;
                case PrimitiveTypeKind.DateTime: return DbType.DateTime;
                case PrimitiveTypeKind.Binary: return DbType.Binary;
                case PrimitiveTypeKind.Guid: return DbType.Guid;
                default: return DbType.String;
            }
        }
    }
}
